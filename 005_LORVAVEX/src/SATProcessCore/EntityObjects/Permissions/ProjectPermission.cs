using System.Collections.Generic;

namespace SATProcessCore.EntityObjects.Permissions
{
    /// <summary>
    /// Proyectos que puede usar el usuario con esas iniciales.
    /// </summary>
    public class ProjectPermission
    {
        public string UserInitials { get; set; }
        public List<Project> Projects { get; set; } = new List<Project>();
    }
}
