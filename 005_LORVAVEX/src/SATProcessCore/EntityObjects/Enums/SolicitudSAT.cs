namespace SATProcessCore.EntityObjects.Enums
{
    /// <summary>
    /// Enumeradores de una solicitud enviada al SAT (servicio de descarga masiva). Los archivos que lo importan como
    /// espacio de nombres usan <c>using static SATProcessCore.EntityObjects.Enums.SolicitudSAT;</c>.
    /// </summary>
    public static class SolicitudSAT
    {
        /// <summary>
        /// Estado de la solicitud: los del SAT (Aceptada, EnProceso, Terminada, Rechazada, Expirada) y los de su proceso
        /// en el servicio (descarga, extracción, importación). Se guarda como número: no cambiar el orden.
        /// </summary>
        public enum Status
        {
            Aceptada = 0,
            EnProceso = 1,
            Terminada = 2,
            Descargando = 3,
            Descargada = 4,
            DescargaFallida = 5,
            Extrayendo = 6,
            Extraido = 7,
            ExtraccionFallida = 8,
            Importando = 9,
            Importada = 10,
            ImportacionFallida = 11,
            Finalizado = 12,
            ErrorInterno = 13,
            Detenido = 14,
            Descartada = 15,
            Dividida = 16,
            Expirada = 17,
            Rechazada = 18,
            NoRespondida = 19
        }

        /// <summary>
        /// Tipo de comprobante de la solicitud: 0 emitidos, 1 recibidos (la misma numeración que los demás tipos).
        /// </summary>
        public enum InvoiceType
        {
            Emited = 0,
            Received = 1,
            Emitidos = Emited,
            Recibidos = Received,
            EMITIDA = Emited,
            RECIBIDA = Received
        }
    }
}

namespace SATProcessCore.EntityObjects.Enums
{
    /// <summary>
    /// Tipo de comprobantes que le faltan a un día del cuadre diario: 0 emitidos, 1 recibidos.
    /// </summary>
    public enum eMissingInvoiceType
    {
        Emitidos = 0,
        Recibidos = 1
    }
}
