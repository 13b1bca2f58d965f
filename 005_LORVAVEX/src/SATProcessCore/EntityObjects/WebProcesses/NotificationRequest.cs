using System.Collections.Generic;

namespace SATProcessCore.EntityObjects.WebProcesses
{
    /// <summary>
    /// Pedido al API de notificaciones (JSON): el proyecto y la plantilla (Code) del aviso, sus parámetros y adjuntos.
    /// </summary>
    public class NotificationRequest
    {
        public int ProjectId { get; set; }
        public string Code { get; set; }
        public List<NotificationParameter> Parameters { get; set; }
        public List<FileAttachment> Files { get; set; }
    }

    /// <summary>
    /// Un parámetro de la plantilla del aviso.
    /// </summary>
    public class NotificationParameter
    {
        public string Code { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Archivo adjunto del aviso (los avisos de cancelados no llevan).
    /// </summary>
    public class FileAttachment
    {
    }

    /// <summary>
    /// Respuesta del API de notificaciones.
    /// </summary>
    public class NotificationImportRespose
    {
        public PerformStatus Status { get; set; }
    }

    /// <summary>
    /// Resultado de una operación del API (0 no se dice, así una respuesta vacía no es éxito).
    /// </summary>
    public enum PerformStatus
    {
        Success = 1,
        Error = 2
    }
}
