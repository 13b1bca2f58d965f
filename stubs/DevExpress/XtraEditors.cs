// Stands in for the DevExpress WinForms controls (DevExpress.XtraEditors): the panel and the editors' settings.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    /// <summary>Bordered panel that holds a form's client controls.</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        public PanelControl() { BorderStyle = BorderStyle.FixedSingle; }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of a progress-bar editor shown in a bar.</summary>
    public class RepositoryItemProgressBar : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }
}
