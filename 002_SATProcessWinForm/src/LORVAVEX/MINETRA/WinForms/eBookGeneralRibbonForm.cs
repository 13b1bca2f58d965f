using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace LORVAVEX.MINETRA.WinForms
{
    /// <summary>
    /// Base of the program's screens: a ribbon on top, the client panel that holds the screen's controls and a
    /// status bar whose first item shows the screen's name. Each screen's designer fills the ribbon and the panel.
    /// </summary>
    public class eBookGeneralRibbonForm : RibbonForm
    {
        #region Controles
        protected RibbonControl RibbonControl;
        protected PanelControl ClientPanel;
        protected ImageCollection GeneralSmallImageCollection;
        protected RepositoryItemProgressBar RepositoryItemProgressBar1;
        protected BarStaticItem FormNameBarStaticItem;
        private RibbonStatusBar StatusBar;
        #endregion

        /// <summary>Re-entrancy guard of the screens' actions: false while a background job runs.</summary>
        protected bool bEnableEvents = true;

        /// <summary>Date the screen was created and its author, as each screen's designer records them.</summary>
        public System.DateTime FechaCreacionFormulario { get; set; }
        public string ProgramadorAutor { get; set; }

        public eBookGeneralRibbonForm()
        {
            RibbonControl = new RibbonControl();
            ClientPanel = new PanelControl { Dock = System.Windows.Forms.DockStyle.Fill };
            GeneralSmallImageCollection = new ImageCollection();
            RepositoryItemProgressBar1 = new RepositoryItemProgressBar();
            FormNameBarStaticItem = new BarStaticItem { Name = "FormNameBarStaticItem" };
            StatusBar = new RibbonStatusBar();

            RibbonControl.Items.Add(FormNameBarStaticItem);
            StatusBar.ItemLinks.Add(FormNameBarStaticItem);

            // The client panel goes first so that it fills what the ribbon and the status bar leave.
            Controls.Add(ClientPanel);
            Controls.Add(StatusBar);
            Controls.Add(RibbonControl);
        }
    }
}
