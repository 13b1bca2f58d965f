using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using System.Collections.Generic;
using System.Linq;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    /// <summary>
    /// Lista de solicitudes del SAT de una etapa del monitor (pendientes, descargas, extracciones, importaciones),
    /// segura entre los hilos del despachador y los de cada paso. Una solicitud está una sola vez (por IdSolicitud).
    /// </summary>
    public class CLS_SolicitudesQueue
    {
        private readonly List<CLS_SolicitudInfo> _Items = new List<CLS_SolicitudInfo>();

        /// <summary>
        /// Copia de las solicitudes de la lista; con OnlyProcessing, sólo las que tienen un paso corriendo.
        /// </summary>
        public List<CLS_SolicitudInfo> GetAll(bool OnlyProcessing)
        {
            lock (_Items)
            {
                return _Items.Where(x => !OnlyProcessing || x.Procesando).ToList();
            }
        }

        /// <summary>
        /// Agrega la solicitud si no está; devuelve si la agregó.
        /// </summary>
        public bool Add(CLS_SolicitudInfo Solicitud)
        {
            lock (_Items)
            {
                if (_Items.Any(x => x.IdSolicitud == Solicitud.IdSolicitud))
                    return false;
                _Items.Add(Solicitud);
                return true;
            }
        }

        public CLS_SolicitudInfo FindByIdAndIdProject(long Id, int ProjectId)
        {
            lock (_Items)
            {
                return _Items.FirstOrDefault(x => x.Id == Id && x.ProjectId == ProjectId);
            }
        }

        public bool Contains(string IdSolicitud)
        {
            lock (_Items)
            {
                return _Items.Any(x => x.IdSolicitud == IdSolicitud);
            }
        }

        public void Remove(string IdSolicitud)
        {
            lock (_Items)
            {
                _Items.RemoveAll(x => x.IdSolicitud == IdSolicitud);
            }
        }

        /// <summary>
        /// Solicitudes del proyecto en la lista.
        /// </summary>
        public int Count(int ProjectId)
        {
            lock (_Items)
            {
                return _Items.Count(x => x.ProjectId == ProjectId);
            }
        }
    }
}
