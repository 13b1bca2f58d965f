namespace SATProcessWinForm.Forms.Asistente
{
    partial class xSPC500010
    {
        /// <summary>
        /// Crea los controles de las páginas del asistente (bienvenida, configuración básica y avanzada, proyectos,
        /// tareas automáticas, telemetría y fin) y conecta sus eventos.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(xSPC500010));
            this.InstallationWizardControl = new DevExpress.XtraWizard.WizardControl();
            this.WelcomeWizardPage = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.WizardPageBasicConfiguration = new DevExpress.XtraWizard.WizardPage();
            this.WizardPageCompletion = new DevExpress.XtraWizard.CompletionWizardPage();
            this.WizardPageAvancedConfiguration = new DevExpress.XtraWizard.WizardPage();
            this.WizardPageProjects = new DevExpress.XtraWizard.WizardPage();
            this.WizardPageAutomaticTasks = new DevExpress.XtraWizard.WizardPage();
            this.WizardPageTelemetry = new DevExpress.XtraWizard.WizardPage();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.InstallationPathButtonEdit = new DevExpress.XtraEditors.ButtonEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.ServiceTypeComboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.WindowsUserComboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.PortSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            this.HoursExpiredspinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.DownloadsSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.ExtractionsSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.ImportationsSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup4 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControl4 = new DevExpress.XtraLayout.LayoutControl();
            this.ProjectsGridControl = new DevExpress.XtraGrid.GridControl();
            this.ProjectsGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.ProjectIdGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ProjectNameGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.AddProjectSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.RemoveProjectSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlGroup6 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem27 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem28 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem29 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControl3 = new DevExpress.XtraLayout.LayoutControl();
            this.DailyCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.WeeklyCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.WeekDayscheckedComboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.MonthlyCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.CanceledCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.CuadresCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.MonthlyClosingsCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.layoutControlGroup5 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup7 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup8 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem18 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem17 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup9 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            this.D = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup10 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem21 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup11 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup12 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem15 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup13 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem16 = new DevExpress.XtraLayout.LayoutControlItem();
            this.DailyDateEdit = new DevExpress.XtraEditors.TimeEdit();
            this.PermissionSourceComboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.CuadresDateEdit = new DevExpress.XtraEditors.TimeEdit();
            this.CanceledDateEdit = new DevExpress.XtraEditors.TimeEdit();
            this.MonthlyDateEdit = new DevExpress.XtraEditors.TimeEdit();
            this.WeeklyDateEdit = new DevExpress.XtraEditors.TimeEdit();
            this.layoutControlItem26 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem24 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem23 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem22 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem20 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControl5 = new DevExpress.XtraLayout.LayoutControl();
            this.layoutControlGroup14 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.TelemetryCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.layoutControlItem30 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem6 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem31 = new DevExpress.XtraLayout.LayoutControlItem();
            this.DaysOfMonthDateEdit = new DevExpress.XtraEditors.SpinEdit();
            this.emptySpaceItem7 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.StartServiceCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.MinetraUserLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
            this.RutaInstalacionXtraFolderBrowserDialog = new DevExpress.XtraEditors.XtraFolderBrowserDialog(this.components);
            this.DailySpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.DayVerificationOfMonthlyClosingsDateEdit = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.RibbonControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClientPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GeneralSmallImageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstallationWizardControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstallationPathButtonEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ServiceTypeComboBoxEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WindowsUserComboBoxEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PortSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HoursExpiredspinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DownloadsSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExtractionsSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImportationsSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectsGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem28)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem29)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DailyCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WeeklyCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WeekDayscheckedComboBoxEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MonthlyCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CanceledCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CuadresCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MonthlyClosingsCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.D)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DailyDateEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PermissionSourceComboBoxEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CuadresDateEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CanceledDateEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MonthlyDateEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WeeklyDateEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem24)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem23)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TelemetryCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem30)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem31)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DaysOfMonthDateEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StartServiceCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MinetraUserLookUpEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DailySpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DayVerificationOfMonthlyClosingsDateEdit.Properties)).BeginInit();
            this.ClientPanel.SuspendLayout();
            this.InstallationWizardControl.SuspendLayout();
            this.WelcomeWizardPage.SuspendLayout();
            this.WizardPageBasicConfiguration.SuspendLayout();
            this.WizardPageCompletion.SuspendLayout();
            this.WizardPageAvancedConfiguration.SuspendLayout();
            this.WizardPageProjects.SuspendLayout();
            this.WizardPageAutomaticTasks.SuspendLayout();
            this.WizardPageTelemetry.SuspendLayout();
            this.layoutControl1.SuspendLayout();
            this.layoutControl2.SuspendLayout();
            this.layoutControl4.SuspendLayout();
            this.layoutControl3.SuspendLayout();
            this.layoutControl5.SuspendLayout();
            this.SuspendLayout();
            // 
            // RibbonControl
            // 
            this.RibbonControl.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("RibbonControl.ApplicationButtonImageOptions.Image")));
            this.RibbonControl.ExpandCollapseItem.Id = 0;
            this.RibbonControl.MaxItemId = 1;
            this.RibbonControl.Size = new System.Drawing.Size(760, 28);
            this.RibbonControl.Toolbar.ShowCustomizeItem = false;
            // 
            // ClientPanel
            // 
            this.ClientPanel.Controls.Add(this.InstallationWizardControl);
            this.ClientPanel.Location = new System.Drawing.Point(0, 28);
            this.ClientPanel.Size = new System.Drawing.Size(760, 721);
            // 
            // GeneralSmallImageCollection
            // 
            this.GeneralSmallImageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("GeneralSmallImageCollection.ImageStream")));
            this.GeneralSmallImageCollection.Images.SetKeyName(0, "exit_24_hot.png");
            this.GeneralSmallImageCollection.Images.SetKeyName(1, "user_32.png");
            this.GeneralSmallImageCollection.Images.SetKeyName(2, "win_32_hot.png");
            this.GeneralSmallImageCollection.Images.SetKeyName(3, "Help.png");
            this.GeneralSmallImageCollection.Images.SetKeyName(4, "1412975925_Revert.png");
            // 
            // InstallationWizardControl
            // 
            this.InstallationWizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.InstallationWizardControl.Name = "InstallationWizardControl";
            this.InstallationWizardControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.WelcomeWizardPage,
            this.WizardPageBasicConfiguration,
            this.WizardPageAvancedConfiguration,
            this.WizardPageProjects,
            this.WizardPageAutomaticTasks,
            this.WizardPageTelemetry,
            this.WizardPageCompletion});
            this.InstallationWizardControl.SelectedPage = this.WelcomeWizardPage;
            this.InstallationWizardControl.Text = "Asistente de Instalación / Configuración";
            this.InstallationWizardControl.NextClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.InstallationWizardControl_NextClick);
            this.InstallationWizardControl.FinishClick += new System.ComponentModel.CancelEventHandler(this.InstallationWizardControl_FinishClick);
            // 
            // WelcomeWizardPage
            // 
            this.WelcomeWizardPage.IntroductionText = "Este asistente instala el servicio SATProcessService o cambia su configuración: carpeta de instalación, usuario, proyectos que atiende y tareas automáticas.\r\n\r\nPara continuar, haga clic en Siguiente.";
            this.WelcomeWizardPage.Name = "WelcomeWizardPage";
            this.WelcomeWizardPage.Text = "Bienvenido al asistente del servicio SATProcess";
            // 
            // WizardPageBasicConfiguration
            // 
            this.WizardPageBasicConfiguration.Controls.Add(this.layoutControl1);
            this.WizardPageBasicConfiguration.DescriptionText = "Carpeta, tipo y usuario del servicio; origen de los permisos y usuario de Minetra.";
            this.WizardPageBasicConfiguration.Name = "WizardPageBasicConfiguration";
            this.WizardPageBasicConfiguration.Text = "Configuración básica";
            this.WizardPageBasicConfiguration.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.WizardPageBasicConfiguration_PageValidating);
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.InstallationPathButtonEdit);
            this.layoutControl1.Controls.Add(this.ServiceTypeComboBoxEdit);
            this.layoutControl1.Controls.Add(this.WindowsUserComboBoxEdit);
            this.layoutControl1.Controls.Add(this.PortSpinEdit);
            this.layoutControl1.Controls.Add(this.PermissionSourceComboBoxEdit);
            this.layoutControl1.Controls.Add(this.MinetraUserLookUpEdit);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.Root;
            // 
            // InstallationPathButtonEdit
            // 
            this.InstallationPathButtonEdit.Name = "InstallationPathButtonEdit";
            this.InstallationPathButtonEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.InstallationPathButtonEdit.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.InstallationPathButtonEdit_Properties_ButtonClick);
            this.InstallationPathButtonEdit.StyleController = this.layoutControl1;
            this.InstallationPathButtonEdit.DoubleClick += new System.EventHandler(this.InstallationPathButtonEdit_DoubleClick);
            // 
            // ServiceTypeComboBoxEdit
            // 
            this.ServiceTypeComboBoxEdit.Name = "ServiceTypeComboBoxEdit";
            this.ServiceTypeComboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ServiceTypeComboBoxEdit.Properties.Items.AddRange(new object[] {
            "PRODUCTIVO",
            "PRUEBAS"});
            this.ServiceTypeComboBoxEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.ServiceTypeComboBoxEdit.StyleController = this.layoutControl1;
            // 
            // WindowsUserComboBoxEdit
            // 
            this.WindowsUserComboBoxEdit.Name = "WindowsUserComboBoxEdit";
            this.WindowsUserComboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.WindowsUserComboBoxEdit.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.WindowsUserComboBoxEdit_Properties_ButtonClick);
            this.WindowsUserComboBoxEdit.StyleController = this.layoutControl1;
            // 
            // PortSpinEdit
            // 
            this.PortSpinEdit.Name = "PortSpinEdit";
            this.PortSpinEdit.Properties.MaxValue = new decimal(new int[] { 65535, 0, 0, 0 });
            this.PortSpinEdit.StyleController = this.layoutControl1;
            // 
            // PermissionSourceComboBoxEdit
            // 
            this.PermissionSourceComboBoxEdit.Name = "PermissionSourceComboBoxEdit";
            this.PermissionSourceComboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.PermissionSourceComboBoxEdit.Properties.Items.AddRange(new object[] {
            "Archivo de Configuración",
            "Minetra Corp"});
            this.PermissionSourceComboBoxEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.PermissionSourceComboBoxEdit.StyleController = this.layoutControl1;
            // 
            // MinetraUserLookUpEdit
            // 
            this.MinetraUserLookUpEdit.Name = "MinetraUserLookUpEdit";
            this.MinetraUserLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.MinetraUserLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("INICPW", "Iniciales"),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("NOMBREPW", "Nombre")});
            this.MinetraUserLookUpEdit.Properties.DisplayMember = "NOMBREPW";
            this.MinetraUserLookUpEdit.Properties.NullText = "";
            this.MinetraUserLookUpEdit.Properties.ValueMember = "INICPW";
            this.MinetraUserLookUpEdit.StyleController = this.layoutControl1;
            this.MinetraUserLookUpEdit.EditValueChanged += new System.EventHandler(this.MinetraUserLookUpEdit_EditValueChanged);
            // 
            // Root
            // 
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup1,
            this.layoutControlGroup2});
            this.Root.Name = "Root";
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.layoutControlItem3,
            this.layoutControlItem4});
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Text = "Servicio";
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.InstallationPathButtonEdit;
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Text = "Ruta de instalación:";
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.ServiceTypeComboBoxEdit;
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Text = "Tipo de servicio:";
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.WindowsUserComboBoxEdit;
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Text = "Usuario de Windows:";
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.PortSpinEdit;
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Text = "Puerto:";
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem5,
            this.layoutControlItem6});
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Text = "Permisos";
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.PermissionSourceComboBoxEdit;
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Text = "Origen de permisos:";
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.MinetraUserLookUpEdit;
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Text = "Usuario de Minetra:";
            // 
            // RutaInstalacionXtraFolderBrowserDialog
            // 
            this.RutaInstalacionXtraFolderBrowserDialog.Description = "Carpeta donde se instala el servicio";
            this.RutaInstalacionXtraFolderBrowserDialog.Title = "Ruta de instalación";
            // 
            // WizardPageAvancedConfiguration
            // 
            this.WizardPageAvancedConfiguration.Controls.Add(this.layoutControl2);
            this.WizardPageAvancedConfiguration.DescriptionText = "Vida de las solicitudes y trabajos que el monitor corre a la vez.";
            this.WizardPageAvancedConfiguration.Name = "WizardPageAvancedConfiguration";
            this.WizardPageAvancedConfiguration.Text = "Configuración avanzada";
            this.WizardPageAvancedConfiguration.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.WizardPageAvancedConfiguration_PageValidating);
            // 
            // layoutControl2
            // 
            this.layoutControl2.Controls.Add(this.HoursExpiredspinEdit);
            this.layoutControl2.Controls.Add(this.DownloadsSpinEdit);
            this.layoutControl2.Controls.Add(this.ExtractionsSpinEdit);
            this.layoutControl2.Controls.Add(this.ImportationsSpinEdit);
            this.layoutControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl2.Name = "layoutControl2";
            this.layoutControl2.Root = this.layoutControlGroup3;
            // 
            // HoursExpiredspinEdit
            // 
            this.HoursExpiredspinEdit.Name = "HoursExpiredspinEdit";
            this.HoursExpiredspinEdit.Properties.MaxValue = new decimal(new int[] { 8760, 0, 0, 0 });
            this.HoursExpiredspinEdit.StyleController = this.layoutControl2;
            // 
            // DownloadsSpinEdit
            // 
            this.DownloadsSpinEdit.Name = "DownloadsSpinEdit";
            this.DownloadsSpinEdit.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.DownloadsSpinEdit.StyleController = this.layoutControl2;
            // 
            // ExtractionsSpinEdit
            // 
            this.ExtractionsSpinEdit.Name = "ExtractionsSpinEdit";
            this.ExtractionsSpinEdit.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.ExtractionsSpinEdit.StyleController = this.layoutControl2;
            // 
            // ImportationsSpinEdit
            // 
            this.ImportationsSpinEdit.Name = "ImportationsSpinEdit";
            this.ImportationsSpinEdit.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.ImportationsSpinEdit.StyleController = this.layoutControl2;
            // 
            // layoutControlGroup3
            // 
            this.layoutControlGroup3.GroupBordersVisible = false;
            this.layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup4,
            this.emptySpaceItem7});
            this.layoutControlGroup3.Name = "layoutControlGroup3";
            // 
            // layoutControlGroup4
            // 
            this.layoutControlGroup4.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem7,
            this.layoutControlItem8,
            this.layoutControlItem9,
            this.layoutControlItem10});
            this.layoutControlGroup4.Name = "layoutControlGroup4";
            this.layoutControlGroup4.Text = "Monitor de solicitudes";
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.HoursExpiredspinEdit;
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Text = "Horas de vida de una solicitud:";
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.DownloadsSpinEdit;
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Text = "Descargas simultáneas:";
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.ExtractionsSpinEdit;
            this.layoutControlItem9.Name = "layoutControlItem9";
            this.layoutControlItem9.Text = "Extracciones simultáneas:";
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.ImportationsSpinEdit;
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Text = "Importaciones simultáneas:";
            // 
            // emptySpaceItem7
            // 
            this.emptySpaceItem7.AllowHotTrack = false;
            this.emptySpaceItem7.Name = "emptySpaceItem7";
            // 
            // WizardPageProjects
            // 
            this.WizardPageProjects.Controls.Add(this.layoutControl4);
            this.WizardPageProjects.DescriptionText = "Proyectos (empresas) de Projects.sys que atiende el servicio para el usuario de Minetra.";
            this.WizardPageProjects.Name = "WizardPageProjects";
            this.WizardPageProjects.Text = "Proyectos";
            // 
            // layoutControl4
            // 
            this.layoutControl4.Controls.Add(this.ProjectsGridControl);
            this.layoutControl4.Controls.Add(this.AddProjectSimpleButton);
            this.layoutControl4.Controls.Add(this.RemoveProjectSimpleButton);
            this.layoutControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl4.Name = "layoutControl4";
            this.layoutControl4.Root = this.layoutControlGroup6;
            // 
            // ProjectsGridControl
            // 
            this.ProjectsGridControl.MainView = this.ProjectsGridView;
            this.ProjectsGridControl.Name = "ProjectsGridControl";
            this.ProjectsGridControl.Size = new System.Drawing.Size(400, 260);
            this.ProjectsGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.ProjectsGridView});
            // 
            // ProjectsGridView
            // 
            this.ProjectsGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.ProjectIdGridColumn,
            this.ProjectNameGridColumn});
            this.ProjectsGridView.GridControl = this.ProjectsGridControl;
            this.ProjectsGridView.Name = "ProjectsGridView";
            // 
            // ProjectIdGridColumn
            // 
            this.ProjectIdGridColumn.Caption = "Id";
            this.ProjectIdGridColumn.FieldName = "Id";
            this.ProjectIdGridColumn.Name = "ProjectIdGridColumn";
            this.ProjectIdGridColumn.Visible = true;
            this.ProjectIdGridColumn.VisibleIndex = 0;
            // 
            // ProjectNameGridColumn
            // 
            this.ProjectNameGridColumn.Caption = "Proyecto";
            this.ProjectNameGridColumn.FieldName = "Name";
            this.ProjectNameGridColumn.Name = "ProjectNameGridColumn";
            this.ProjectNameGridColumn.Visible = true;
            this.ProjectNameGridColumn.VisibleIndex = 1;
            // 
            // AddProjectSimpleButton
            // 
            this.AddProjectSimpleButton.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.AddProjectSimpleButton.Name = "AddProjectSimpleButton";
            this.AddProjectSimpleButton.Size = new System.Drawing.Size(100, 24);
            this.AddProjectSimpleButton.StyleController = this.layoutControl4;
            this.AddProjectSimpleButton.Text = "Agregar";
            this.AddProjectSimpleButton.Click += new System.EventHandler(this.AddProjectSimpleButton_Click);
            // 
            // RemoveProjectSimpleButton
            // 
            this.RemoveProjectSimpleButton.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.RemoveProjectSimpleButton.Name = "RemoveProjectSimpleButton";
            this.RemoveProjectSimpleButton.Size = new System.Drawing.Size(100, 24);
            this.RemoveProjectSimpleButton.StyleController = this.layoutControl4;
            this.RemoveProjectSimpleButton.Text = "Remover";
            this.RemoveProjectSimpleButton.Click += new System.EventHandler(this.RemoveProjectSimpleButton_Click);
            // 
            // layoutControlGroup6
            // 
            this.layoutControlGroup6.GroupBordersVisible = false;
            this.layoutControlGroup6.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem27,
            this.layoutControlItem28,
            this.layoutControlItem29});
            this.layoutControlGroup6.Name = "layoutControlGroup6";
            // 
            // layoutControlItem27
            // 
            this.layoutControlItem27.Control = this.ProjectsGridControl;
            this.layoutControlItem27.Name = "layoutControlItem27";
            this.layoutControlItem27.TextVisible = false;
            // 
            // layoutControlItem28
            // 
            this.layoutControlItem28.Control = this.AddProjectSimpleButton;
            this.layoutControlItem28.Name = "layoutControlItem28";
            this.layoutControlItem28.TextVisible = false;
            // 
            // layoutControlItem29
            // 
            this.layoutControlItem29.Control = this.RemoveProjectSimpleButton;
            this.layoutControlItem29.Name = "layoutControlItem29";
            this.layoutControlItem29.TextVisible = false;
            // 
            // WizardPageAutomaticTasks
            // 
            this.WizardPageAutomaticTasks.Controls.Add(this.layoutControl3);
            this.WizardPageAutomaticTasks.DescriptionText = "Tareas que el servicio corre solo, con su hora y sus días.";
            this.WizardPageAutomaticTasks.Name = "WizardPageAutomaticTasks";
            this.WizardPageAutomaticTasks.Text = "Tareas automáticas";
            this.WizardPageAutomaticTasks.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.WizardPageAutomaticTasks_PageValidating);
            // 
            // layoutControl3
            // 
            this.layoutControl3.Controls.Add(this.DailyCheckEdit);
            this.layoutControl3.Controls.Add(this.DailySpinEdit);
            this.layoutControl3.Controls.Add(this.DailyDateEdit);
            this.layoutControl3.Controls.Add(this.WeeklyCheckEdit);
            this.layoutControl3.Controls.Add(this.WeekDayscheckedComboBoxEdit);
            this.layoutControl3.Controls.Add(this.WeeklyDateEdit);
            this.layoutControl3.Controls.Add(this.MonthlyCheckEdit);
            this.layoutControl3.Controls.Add(this.DaysOfMonthDateEdit);
            this.layoutControl3.Controls.Add(this.MonthlyDateEdit);
            this.layoutControl3.Controls.Add(this.CanceledCheckEdit);
            this.layoutControl3.Controls.Add(this.CanceledDateEdit);
            this.layoutControl3.Controls.Add(this.CuadresCheckEdit);
            this.layoutControl3.Controls.Add(this.CuadresDateEdit);
            this.layoutControl3.Controls.Add(this.MonthlyClosingsCheckEdit);
            this.layoutControl3.Controls.Add(this.DayVerificationOfMonthlyClosingsDateEdit);
            this.layoutControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl3.Name = "layoutControl3";
            this.layoutControl3.Root = this.layoutControlGroup5;
            // 
            // DailyCheckEdit
            // 
            this.DailyCheckEdit.Name = "DailyCheckEdit";
            this.DailyCheckEdit.Properties.Caption = "Descarga diaria";
            this.DailyCheckEdit.StyleController = this.layoutControl3;
            // 
            // DailySpinEdit
            // 
            this.DailySpinEdit.EditValue = new decimal(new int[] { 4, 0, 0, 0 });
            this.DailySpinEdit.Name = "DailySpinEdit";
            this.DailySpinEdit.Properties.MaxValue = new decimal(new int[] { 365, 0, 0, 0 });
            this.DailySpinEdit.StyleController = this.layoutControl3;
            // 
            // DailyDateEdit
            // 
            this.DailyDateEdit.EditValue = new System.DateTime(2000, 1, 1, 0, 30, 0, 0);
            this.DailyDateEdit.Name = "DailyDateEdit";
            this.DailyDateEdit.StyleController = this.layoutControl3;
            // 
            // WeeklyCheckEdit
            // 
            this.WeeklyCheckEdit.Name = "WeeklyCheckEdit";
            this.WeeklyCheckEdit.Properties.Caption = "Repaso semanal";
            this.WeeklyCheckEdit.StyleController = this.layoutControl3;
            // 
            // WeekDayscheckedComboBoxEdit
            // 
            this.WeekDayscheckedComboBoxEdit.Name = "WeekDayscheckedComboBoxEdit";
            this.WeekDayscheckedComboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.WeekDayscheckedComboBoxEdit.Properties.Items.AddRange(new object[] {
            "Domingo",
            "Lunes",
            "Martes",
            "Miércoles",
            "Jueves",
            "Viernes",
            "Sábado"});
            this.WeekDayscheckedComboBoxEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.WeekDayscheckedComboBoxEdit.StyleController = this.layoutControl3;
            // 
            // WeeklyDateEdit
            // 
            this.WeeklyDateEdit.EditValue = new System.DateTime(2000, 1, 1, 1, 0, 0, 0);
            this.WeeklyDateEdit.Name = "WeeklyDateEdit";
            this.WeeklyDateEdit.StyleController = this.layoutControl3;
            // 
            // MonthlyCheckEdit
            // 
            this.MonthlyCheckEdit.Name = "MonthlyCheckEdit";
            this.MonthlyCheckEdit.Properties.Caption = "Repaso mensual";
            this.MonthlyCheckEdit.StyleController = this.layoutControl3;
            // 
            // DaysOfMonthDateEdit
            // 
            this.DaysOfMonthDateEdit.EditValue = new decimal(new int[] { 5, 0, 0, 0 });
            this.DaysOfMonthDateEdit.Name = "DaysOfMonthDateEdit";
            this.DaysOfMonthDateEdit.Properties.MaxValue = new decimal(new int[] { 31, 0, 0, 0 });
            this.DaysOfMonthDateEdit.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.DaysOfMonthDateEdit.StyleController = this.layoutControl3;
            // 
            // MonthlyDateEdit
            // 
            this.MonthlyDateEdit.EditValue = new System.DateTime(2000, 1, 1, 1, 30, 0, 0);
            this.MonthlyDateEdit.Name = "MonthlyDateEdit";
            this.MonthlyDateEdit.StyleController = this.layoutControl3;
            // 
            // CanceledCheckEdit
            // 
            this.CanceledCheckEdit.Name = "CanceledCheckEdit";
            this.CanceledCheckEdit.Properties.Caption = "Verificación de cancelados";
            this.CanceledCheckEdit.StyleController = this.layoutControl3;
            // 
            // CanceledDateEdit
            // 
            this.CanceledDateEdit.EditValue = new System.DateTime(2000, 1, 1, 2, 0, 0, 0);
            this.CanceledDateEdit.Name = "CanceledDateEdit";
            this.CanceledDateEdit.StyleController = this.layoutControl3;
            // 
            // CuadresCheckEdit
            // 
            this.CuadresCheckEdit.Name = "CuadresCheckEdit";
            this.CuadresCheckEdit.Properties.Caption = "Cuadres globales";
            this.CuadresCheckEdit.StyleController = this.layoutControl3;
            // 
            // CuadresDateEdit
            // 
            this.CuadresDateEdit.EditValue = new System.DateTime(2000, 1, 1, 3, 0, 0, 0);
            this.CuadresDateEdit.Name = "CuadresDateEdit";
            this.CuadresDateEdit.StyleController = this.layoutControl3;
            // 
            // MonthlyClosingsCheckEdit
            // 
            this.MonthlyClosingsCheckEdit.Name = "MonthlyClosingsCheckEdit";
            this.MonthlyClosingsCheckEdit.Properties.Caption = "Validación de cierres mensuales";
            this.MonthlyClosingsCheckEdit.StyleController = this.layoutControl3;
            // 
            // DayVerificationOfMonthlyClosingsDateEdit
            // 
            this.DayVerificationOfMonthlyClosingsDateEdit.EditValue = new decimal(new int[] { 5, 0, 0, 0 });
            this.DayVerificationOfMonthlyClosingsDateEdit.Name = "DayVerificationOfMonthlyClosingsDateEdit";
            this.DayVerificationOfMonthlyClosingsDateEdit.Properties.MaxValue = new decimal(new int[] { 31, 0, 0, 0 });
            this.DayVerificationOfMonthlyClosingsDateEdit.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.DayVerificationOfMonthlyClosingsDateEdit.StyleController = this.layoutControl3;
            // 
            // layoutControlGroup5
            // 
            this.layoutControlGroup5.GroupBordersVisible = false;
            this.layoutControlGroup5.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup13});
            this.layoutControlGroup5.Name = "layoutControlGroup5";
            // 
            // layoutControlGroup13
            // 
            this.layoutControlGroup13.GroupBordersVisible = false;
            this.layoutControlGroup13.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup7,
            this.layoutControlGroup8,
            this.layoutControlGroup9,
            this.layoutControlGroup10,
            this.layoutControlGroup11,
            this.layoutControlGroup12});
            this.layoutControlGroup13.Name = "layoutControlGroup13";
            // 
            // layoutControlGroup7
            // 
            this.layoutControlGroup7.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem11,
            this.layoutControlItem18,
            this.layoutControlItem17,
            this.emptySpaceItem1});
            this.layoutControlGroup7.Name = "layoutControlGroup7";
            this.layoutControlGroup7.Text = "Descarga diaria";
            // 
            // layoutControlItem11
            // 
            this.layoutControlItem11.Control = this.DailyCheckEdit;
            this.layoutControlItem11.Name = "layoutControlItem11";
            this.layoutControlItem11.TextVisible = false;
            // 
            // layoutControlItem18
            // 
            this.layoutControlItem18.Control = this.DailySpinEdit;
            this.layoutControlItem18.Name = "layoutControlItem18";
            this.layoutControlItem18.Text = "Días atrás:";
            // 
            // layoutControlItem17
            // 
            this.layoutControlItem17.Control = this.DailyDateEdit;
            this.layoutControlItem17.Name = "layoutControlItem17";
            this.layoutControlItem17.Text = "Hora:";
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            // 
            // layoutControlGroup8
            // 
            this.layoutControlGroup8.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem12,
            this.D,
            this.layoutControlItem26,
            this.emptySpaceItem2});
            this.layoutControlGroup8.Name = "layoutControlGroup8";
            this.layoutControlGroup8.Text = "Repaso semanal";
            // 
            // layoutControlItem12
            // 
            this.layoutControlItem12.Control = this.WeeklyCheckEdit;
            this.layoutControlItem12.Name = "layoutControlItem12";
            this.layoutControlItem12.TextVisible = false;
            // 
            // D
            // 
            this.D.Control = this.WeekDayscheckedComboBoxEdit;
            this.D.Name = "D";
            this.D.Text = "Día de la semana:";
            // 
            // layoutControlItem26
            // 
            this.layoutControlItem26.Control = this.WeeklyDateEdit;
            this.layoutControlItem26.Name = "layoutControlItem26";
            this.layoutControlItem26.Text = "Hora:";
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            // 
            // layoutControlGroup9
            // 
            this.layoutControlGroup9.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem13,
            this.layoutControlItem21,
            this.layoutControlItem24,
            this.emptySpaceItem3});
            this.layoutControlGroup9.Name = "layoutControlGroup9";
            this.layoutControlGroup9.Text = "Repaso mensual";
            // 
            // layoutControlItem13
            // 
            this.layoutControlItem13.Control = this.MonthlyCheckEdit;
            this.layoutControlItem13.Name = "layoutControlItem13";
            this.layoutControlItem13.TextVisible = false;
            // 
            // layoutControlItem21
            // 
            this.layoutControlItem21.Control = this.DaysOfMonthDateEdit;
            this.layoutControlItem21.Name = "layoutControlItem21";
            this.layoutControlItem21.Text = "Día del mes:";
            // 
            // layoutControlItem24
            // 
            this.layoutControlItem24.Control = this.MonthlyDateEdit;
            this.layoutControlItem24.Name = "layoutControlItem24";
            this.layoutControlItem24.Text = "Hora:";
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            // 
            // layoutControlGroup10
            // 
            this.layoutControlGroup10.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem14,
            this.layoutControlItem23,
            this.emptySpaceItem4});
            this.layoutControlGroup10.Name = "layoutControlGroup10";
            this.layoutControlGroup10.Text = "Verificación de cancelados";
            // 
            // layoutControlItem14
            // 
            this.layoutControlItem14.Control = this.CanceledCheckEdit;
            this.layoutControlItem14.Name = "layoutControlItem14";
            this.layoutControlItem14.TextVisible = false;
            // 
            // layoutControlItem23
            // 
            this.layoutControlItem23.Control = this.CanceledDateEdit;
            this.layoutControlItem23.Name = "layoutControlItem23";
            this.layoutControlItem23.Text = "Hora:";
            // 
            // emptySpaceItem4
            // 
            this.emptySpaceItem4.AllowHotTrack = false;
            this.emptySpaceItem4.Name = "emptySpaceItem4";
            // 
            // layoutControlGroup11
            // 
            this.layoutControlGroup11.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem15,
            this.layoutControlItem22,
            this.emptySpaceItem5});
            this.layoutControlGroup11.Name = "layoutControlGroup11";
            this.layoutControlGroup11.Text = "Cuadres globales";
            // 
            // layoutControlItem15
            // 
            this.layoutControlItem15.Control = this.CuadresCheckEdit;
            this.layoutControlItem15.Name = "layoutControlItem15";
            this.layoutControlItem15.TextVisible = false;
            // 
            // layoutControlItem22
            // 
            this.layoutControlItem22.Control = this.CuadresDateEdit;
            this.layoutControlItem22.Name = "layoutControlItem22";
            this.layoutControlItem22.Text = "Hora:";
            // 
            // emptySpaceItem5
            // 
            this.emptySpaceItem5.AllowHotTrack = false;
            this.emptySpaceItem5.Name = "emptySpaceItem5";
            // 
            // layoutControlGroup12
            // 
            this.layoutControlGroup12.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem16,
            this.layoutControlItem20});
            this.layoutControlGroup12.Name = "layoutControlGroup12";
            this.layoutControlGroup12.Text = "Validación de cierres mensuales";
            // 
            // layoutControlItem16
            // 
            this.layoutControlItem16.Control = this.MonthlyClosingsCheckEdit;
            this.layoutControlItem16.Name = "layoutControlItem16";
            this.layoutControlItem16.TextVisible = false;
            // 
            // layoutControlItem20
            // 
            this.layoutControlItem20.Control = this.DayVerificationOfMonthlyClosingsDateEdit;
            this.layoutControlItem20.Name = "layoutControlItem20";
            this.layoutControlItem20.Text = "Día del mes:";
            // 
            // WizardPageTelemetry
            // 
            this.WizardPageTelemetry.Controls.Add(this.layoutControl5);
            this.WizardPageTelemetry.DescriptionText = "Al dar Siguiente se guarda la configuración y se instala o reconfigura el servicio.";
            this.WizardPageTelemetry.Name = "WizardPageTelemetry";
            this.WizardPageTelemetry.Text = "Telemetría";
            this.WizardPageTelemetry.PageValidating += new DevExpress.XtraWizard.WizardPageValidatingEventHandler(this.WizardPageTelemetry_PageValidating);
            // 
            // layoutControl5
            // 
            this.layoutControl5.Controls.Add(this.labelControl1);
            this.layoutControl5.Controls.Add(this.TelemetryCheckEdit);
            this.layoutControl5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl5.Name = "layoutControl5";
            this.layoutControl5.Root = this.layoutControlGroup14;
            // 
            // labelControl1
            // 
            this.labelControl1.AutoSize = false;
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(400, 60);
            this.labelControl1.StyleController = this.layoutControl5;
            this.labelControl1.Text = "Indique si el servicio puede enviar estadísticas de uso.";
            // 
            // TelemetryCheckEdit
            // 
            this.TelemetryCheckEdit.Name = "TelemetryCheckEdit";
            this.TelemetryCheckEdit.Properties.Caption = "Habilitar recolección de estadísticas";
            this.TelemetryCheckEdit.StyleController = this.layoutControl5;
            // 
            // layoutControlGroup14
            // 
            this.layoutControlGroup14.GroupBordersVisible = false;
            this.layoutControlGroup14.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem30,
            this.layoutControlItem31,
            this.emptySpaceItem6});
            this.layoutControlGroup14.Name = "layoutControlGroup14";
            // 
            // layoutControlItem30
            // 
            this.layoutControlItem30.Control = this.labelControl1;
            this.layoutControlItem30.Name = "layoutControlItem30";
            this.layoutControlItem30.TextVisible = false;
            // 
            // layoutControlItem31
            // 
            this.layoutControlItem31.Control = this.TelemetryCheckEdit;
            this.layoutControlItem31.Name = "layoutControlItem31";
            this.layoutControlItem31.TextVisible = false;
            // 
            // emptySpaceItem6
            // 
            this.emptySpaceItem6.AllowHotTrack = false;
            this.emptySpaceItem6.Name = "emptySpaceItem6";
            // 
            // WizardPageCompletion
            // 
            this.WizardPageCompletion.Controls.Add(this.StartServiceCheckEdit);
            this.WizardPageCompletion.FinishText = "El servicio quedó configurado. Para cerrar el asistente haga clic en Finalizar.";
            this.WizardPageCompletion.Name = "WizardPageCompletion";
            this.WizardPageCompletion.Text = "Configuración terminada";
            // 
            // StartServiceCheckEdit
            // 
            this.StartServiceCheckEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.StartServiceCheckEdit.EditValue = true;
            this.StartServiceCheckEdit.Name = "StartServiceCheckEdit";
            this.StartServiceCheckEdit.Properties.Caption = "Iniciar servicio";
            // 
            // xSPC500010
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 780);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("xSPC500010.IconOptions.Icon")));
            this.Name = "xSPC500010";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Asistente de Instalación.";
            this.Load += new System.EventHandler(this.xSPC500010_Load);
            ((System.ComponentModel.ISupportInitialize)(this.DayVerificationOfMonthlyClosingsDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DailySpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MinetraUserLookUpEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StartServiceCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DaysOfMonthDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem31)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem30)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TelemetryCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem23)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem24)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WeeklyDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MonthlyDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CanceledDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CuadresDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PermissionSourceComboBoxEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DailyDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.D)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MonthlyClosingsCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CuadresCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CanceledCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MonthlyCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WeekDayscheckedComboBoxEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WeeklyCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DailyCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem29)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem28)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectsGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImportationsSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExtractionsSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DownloadsSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HoursExpiredspinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PortSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WindowsUserComboBoxEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ServiceTypeComboBoxEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstallationPathButtonEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InstallationWizardControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RibbonControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClientPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GeneralSmallImageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepositoryItemProgressBar1)).EndInit();
            this.InstallationWizardControl.ResumeLayout(false);
            this.WelcomeWizardPage.ResumeLayout(false);
            this.WizardPageBasicConfiguration.ResumeLayout(false);
            this.WizardPageCompletion.ResumeLayout(false);
            this.WizardPageAvancedConfiguration.ResumeLayout(false);
            this.WizardPageProjects.ResumeLayout(false);
            this.WizardPageAutomaticTasks.ResumeLayout(false);
            this.WizardPageTelemetry.ResumeLayout(false);
            this.layoutControl1.ResumeLayout(false);
            this.layoutControl2.ResumeLayout(false);
            this.layoutControl4.ResumeLayout(false);
            this.layoutControl3.ResumeLayout(false);
            this.layoutControl5.ResumeLayout(false);
            this.ClientPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
