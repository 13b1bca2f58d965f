namespace ImportSATWinFors.Controls
{
    partial class CTRL_ConfigMonitor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.ToolTipSeparatorItem toolTipSeparatorItem1 = new DevExpress.Utils.ToolTipSeparatorItem();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem2 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip2 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem3 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem2 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.ToolTipSeparatorItem toolTipSeparatorItem2 = new DevExpress.Utils.ToolTipSeparatorItem();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem4 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip3 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem5 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem3 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.ToolTipSeparatorItem toolTipSeparatorItem3 = new DevExpress.Utils.ToolTipSeparatorItem();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem6 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip4 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem7 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem4 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.ToolTipSeparatorItem toolTipSeparatorItem4 = new DevExpress.Utils.ToolTipSeparatorItem();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem8 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip5 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem9 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem5 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.ToolTipSeparatorItem toolTipSeparatorItem5 = new DevExpress.Utils.ToolTipSeparatorItem();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem10 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip6 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem11 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem6 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.ToolTipSeparatorItem toolTipSeparatorItem6 = new DevExpress.Utils.ToolTipSeparatorItem();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem12 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip7 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem13 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem7 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.ToolTipSeparatorItem toolTipSeparatorItem7 = new DevExpress.Utils.ToolTipSeparatorItem();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem14 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.SuperToolTip superToolTip8 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem15 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem8 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.ToolTipSeparatorItem toolTipSeparatorItem8 = new DevExpress.Utils.ToolTipSeparatorItem();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem16 = new DevExpress.Utils.ToolTipTitleItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CTRL_ConfigMonitor));
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.label9 = new System.Windows.Forms.Label();
            this.ProjectsGridControl = new DevExpress.XtraGrid.GridControl();
            this.ProjectsGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.ProjectIdGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ProjectNameGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.DayTimeEdit = new DevExpress.XtraEditors.TimeEdit();
            this.WeekTimeEdit = new DevExpress.XtraEditors.TimeEdit();
            this.MonthTimeEdit = new DevExpress.XtraEditors.TimeEdit();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.DaysOfMonthPopupContainerEdit = new DevExpress.XtraEditors.PopupContainerEdit();
            this.DaysOfMonthpopupContainerControl = new DevExpress.XtraEditors.PopupContainerControl();
            this.CancelarPopupsimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.AceptarPopupsimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.label6 = new System.Windows.Forms.Label();
            this.DaysOfMonthlistBoxControl = new DevExpress.XtraEditors.ListBoxControl();
            this.WeekDayscheckedComboBoxEdit = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.Reintentoslabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.DescargasSimultaneasSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.ExtraccionesSimultaneasSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.ImportacionesSimultaneasSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.PuertoSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.TiempoVidaSolicitudSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.UsuarioLookUpEdit = new DevExpress.XtraEditors.LookUpEdit();
            this.RutaInstalacionTextEdit = new DevExpress.XtraEditors.ButtonEdit();
            this.comboBoxEditUsuarioWindows = new DevExpress.XtraEditors.ComboBoxEdit();
            this.TipoServiciocomboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.SemanalcheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.MensualcheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.DiariocheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.ReintentostextEdit = new DevExpress.XtraEditors.TextEdit();
            this.DiasAtrastextEdit = new DevExpress.XtraEditors.TextEdit();
            this.RetryTimetextEdit = new DevExpress.XtraEditors.TextEdit();
            this.AddProjectSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.RemoveProjectSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.SourcePermissionsComboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.tabbedControlGroup2 = new DevExpress.XtraLayout.TabbedControlGroup();
            this.layoutControlGroup7 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup9 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem20 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem19 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem23 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem22 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem21 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem25 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem26 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup8 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem24 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem18 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            this.ReintentoslayoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem16 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem15 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem17 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup5 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.UsuarioCorpLayoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.SourcePermissionsLayoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup6 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup4 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.TipoServiciolayoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem27 = new DevExpress.XtraLayout.LayoutControlItem();
            this.AddProjectLayoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.RemoveProjectLayoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.RutaInstalacionXtraFolderBrowserDialog = new DevExpress.XtraEditors.XtraFolderBrowserDialog(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectsGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DayTimeEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WeekTimeEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MonthTimeEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DaysOfMonthPopupContainerEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DaysOfMonthpopupContainerControl)).BeginInit();
            this.DaysOfMonthpopupContainerControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DaysOfMonthlistBoxControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WeekDayscheckedComboBoxEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DescargasSimultaneasSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExtraccionesSimultaneasSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImportacionesSimultaneasSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PuertoSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TiempoVidaSolicitudSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UsuarioLookUpEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RutaInstalacionTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditUsuarioWindows.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TipoServiciocomboBoxEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SemanalcheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MensualcheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DiariocheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReintentostextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DiasAtrastextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RetryTimetextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SourcePermissionsComboBoxEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem23)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem25)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem24)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReintentoslayoutControlItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UsuarioCorpLayoutControlItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SourcePermissionsLayoutControlItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TipoServiciolayoutControlItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AddProjectLayoutControlItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RemoveProjectLayoutControlItem)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.label9);
            this.layoutControl1.Controls.Add(this.ProjectsGridControl);
            this.layoutControl1.Controls.Add(this.DayTimeEdit);
            this.layoutControl1.Controls.Add(this.WeekTimeEdit);
            this.layoutControl1.Controls.Add(this.MonthTimeEdit);
            this.layoutControl1.Controls.Add(this.label8);
            this.layoutControl1.Controls.Add(this.label7);
            this.layoutControl1.Controls.Add(this.DaysOfMonthPopupContainerEdit);
            this.layoutControl1.Controls.Add(this.DaysOfMonthpopupContainerControl);
            this.layoutControl1.Controls.Add(this.WeekDayscheckedComboBoxEdit);
            this.layoutControl1.Controls.Add(this.label5);
            this.layoutControl1.Controls.Add(this.label4);
            this.layoutControl1.Controls.Add(this.label3);
            this.layoutControl1.Controls.Add(this.Reintentoslabel);
            this.layoutControl1.Controls.Add(this.label2);
            this.layoutControl1.Controls.Add(this.label1);
            this.layoutControl1.Controls.Add(this.DescargasSimultaneasSpinEdit);
            this.layoutControl1.Controls.Add(this.ExtraccionesSimultaneasSpinEdit);
            this.layoutControl1.Controls.Add(this.ImportacionesSimultaneasSpinEdit);
            this.layoutControl1.Controls.Add(this.PuertoSpinEdit);
            this.layoutControl1.Controls.Add(this.TiempoVidaSolicitudSpinEdit);
            this.layoutControl1.Controls.Add(this.UsuarioLookUpEdit);
            this.layoutControl1.Controls.Add(this.RutaInstalacionTextEdit);
            this.layoutControl1.Controls.Add(this.comboBoxEditUsuarioWindows);
            this.layoutControl1.Controls.Add(this.TipoServiciocomboBoxEdit);
            this.layoutControl1.Controls.Add(this.SemanalcheckEdit);
            this.layoutControl1.Controls.Add(this.MensualcheckEdit);
            this.layoutControl1.Controls.Add(this.DiariocheckEdit);
            this.layoutControl1.Controls.Add(this.ReintentostextEdit);
            this.layoutControl1.Controls.Add(this.DiasAtrastextEdit);
            this.layoutControl1.Controls.Add(this.RetryTimetextEdit);
            this.layoutControl1.Controls.Add(this.AddProjectSimpleButton);
            this.layoutControl1.Controls.Add(this.RemoveProjectSimpleButton);
            this.layoutControl1.Controls.Add(this.SourcePermissionsComboBoxEdit);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(669, 78, 757, 927);
            this.layoutControl1.Root = this.Root;
            this.layoutControl1.Size = new System.Drawing.Size(514, 699);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(31, 254);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(103, 20);
            this.label9.TabIndex = 46;
            this.label9.Text = "Día del Mes:";
            // 
            // ProjectsGridControl
            // 
            this.ProjectsGridControl.Location = new System.Drawing.Point(31, 365);
            this.ProjectsGridControl.MainView = this.ProjectsGridView;
            this.ProjectsGridControl.Name = "ProjectsGridControl";
            this.ProjectsGridControl.Size = new System.Drawing.Size(452, 252);
            this.ProjectsGridControl.TabIndex = 42;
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
            // DayTimeEdit
            // 
            this.DayTimeEdit.EditValue = new System.DateTime(2022, 9, 15, 0, 0, 0, 0);
            this.DayTimeEdit.Location = new System.Drawing.Point(300, 94);
            this.DayTimeEdit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.DayTimeEdit.Name = "DayTimeEdit";
            this.DayTimeEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.DayTimeEdit.Size = new System.Drawing.Size(183, 20);
            this.DayTimeEdit.StyleController = this.layoutControl1;
            this.DayTimeEdit.TabIndex = 41;
            // 
            // WeekTimeEdit
            // 
            this.WeekTimeEdit.EditValue = new System.DateTime(2022, 9, 15, 0, 0, 0, 0);
            this.WeekTimeEdit.Location = new System.Drawing.Point(345, 207);
            this.WeekTimeEdit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.WeekTimeEdit.Name = "WeekTimeEdit";
            this.WeekTimeEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.WeekTimeEdit.Size = new System.Drawing.Size(138, 20);
            this.WeekTimeEdit.StyleController = this.layoutControl1;
            this.WeekTimeEdit.TabIndex = 40;
            // 
            // MonthTimeEdit
            // 
            this.MonthTimeEdit.EditValue = new System.DateTime(2022, 9, 15, 0, 0, 0, 0);
            this.MonthTimeEdit.Location = new System.Drawing.Point(345, 254);
            this.MonthTimeEdit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MonthTimeEdit.Name = "MonthTimeEdit";
            this.MonthTimeEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.MonthTimeEdit.Size = new System.Drawing.Size(138, 20);
            this.MonthTimeEdit.StyleController = this.layoutControl1;
            this.MonthTimeEdit.TabIndex = 39;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(301, 254);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(40, 20);
            this.label8.TabIndex = 38;
            this.label8.Text = "Hora:";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(301, 207);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(40, 20);
            this.label7.TabIndex = 35;
            this.label7.Text = "Hora:";
            // 
            // DaysOfMonthPopupContainerEdit
            // 
            this.DaysOfMonthPopupContainerEdit.Location = new System.Drawing.Point(138, 254);
            this.DaysOfMonthPopupContainerEdit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.DaysOfMonthPopupContainerEdit.Name = "DaysOfMonthPopupContainerEdit";
            this.DaysOfMonthPopupContainerEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.DaysOfMonthPopupContainerEdit.Properties.PopupControl = this.DaysOfMonthpopupContainerControl;
            this.DaysOfMonthPopupContainerEdit.Size = new System.Drawing.Size(159, 20);
            this.DaysOfMonthPopupContainerEdit.StyleController = this.layoutControl1;
            this.DaysOfMonthPopupContainerEdit.TabIndex = 33;
            // 
            // DaysOfMonthpopupContainerControl
            // 
            this.DaysOfMonthpopupContainerControl.Controls.Add(this.CancelarPopupsimpleButton);
            this.DaysOfMonthpopupContainerControl.Controls.Add(this.AceptarPopupsimpleButton);
            this.DaysOfMonthpopupContainerControl.Controls.Add(this.label6);
            this.DaysOfMonthpopupContainerControl.Controls.Add(this.DaysOfMonthlistBoxControl);
            this.DaysOfMonthpopupContainerControl.Location = new System.Drawing.Point(55, 304);
            this.DaysOfMonthpopupContainerControl.MaximumSize = new System.Drawing.Size(198, 135);
            this.DaysOfMonthpopupContainerControl.MinimumSize = new System.Drawing.Size(198, 135);
            this.DaysOfMonthpopupContainerControl.Name = "DaysOfMonthpopupContainerControl";
            this.DaysOfMonthpopupContainerControl.Size = new System.Drawing.Size(198, 135);
            this.DaysOfMonthpopupContainerControl.TabIndex = 32;
            // 
            // CancelarPopupsimpleButton
            // 
            this.CancelarPopupsimpleButton.Location = new System.Drawing.Point(109, 108);
            this.CancelarPopupsimpleButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.CancelarPopupsimpleButton.Name = "CancelarPopupsimpleButton";
            this.CancelarPopupsimpleButton.Size = new System.Drawing.Size(81, 24);
            this.CancelarPopupsimpleButton.TabIndex = 7;
            this.CancelarPopupsimpleButton.Text = "Cancelar";
            this.CancelarPopupsimpleButton.Click += new System.EventHandler(this.CancelarPopupsimpleButton_Click);
            // 
            // AceptarPopupsimpleButton
            // 
            this.AceptarPopupsimpleButton.Location = new System.Drawing.Point(18, 108);
            this.AceptarPopupsimpleButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.AceptarPopupsimpleButton.Name = "AceptarPopupsimpleButton";
            this.AceptarPopupsimpleButton.Size = new System.Drawing.Size(81, 24);
            this.AceptarPopupsimpleButton.TabIndex = 6;
            this.AceptarPopupsimpleButton.Text = "Aceptar";
            this.AceptarPopupsimpleButton.Click += new System.EventHandler(this.AceptarPopupsimpleButton_Click);
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(85, 78);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(105, 21);
            this.label6.TabIndex = 5;
            // 
            // DaysOfMonthlistBoxControl
            // 
            this.DaysOfMonthlistBoxControl.ColumnWidth = 28;
            this.DaysOfMonthlistBoxControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.DaysOfMonthlistBoxControl.Items.AddRange(new object[] {
            "1",
            "8",
            "15",
            "22",
            "29",
            "2",
            "9",
            "16",
            "23",
            "30",
            "3",
            "10",
            "17",
            "24",
            "31",
            "4",
            "11",
            "18",
            "25",
            "0",
            "5",
            "12",
            "19",
            "26",
            "0",
            "6",
            "13",
            "20",
            "27",
            "0",
            "7",
            "14",
            "21",
            "28"});
            this.DaysOfMonthlistBoxControl.Location = new System.Drawing.Point(0, 0);
            this.DaysOfMonthlistBoxControl.MultiColumn = true;
            this.DaysOfMonthlistBoxControl.Name = "DaysOfMonthlistBoxControl";
            this.DaysOfMonthlistBoxControl.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.DaysOfMonthlistBoxControl.Size = new System.Drawing.Size(198, 106);
            this.DaysOfMonthlistBoxControl.TabIndex = 4;
            this.DaysOfMonthlistBoxControl.SelectedIndexChanged += new System.EventHandler(this.DaysOfMonthlistBoxControl_SelectedIndexChanged);
            // 
            // WeekDayscheckedComboBoxEdit
            // 
            this.WeekDayscheckedComboBoxEdit.EditValue = "";
            this.WeekDayscheckedComboBoxEdit.Location = new System.Drawing.Point(138, 207);
            this.WeekDayscheckedComboBoxEdit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.WeekDayscheckedComboBoxEdit.Name = "WeekDayscheckedComboBoxEdit";
            this.WeekDayscheckedComboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.WeekDayscheckedComboBoxEdit.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("0", "Domingo"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("1", "Lunes"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("2", "Martes"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("3", "Miércoles"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("4", "Jueves"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("5", "Viernes"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("6", "Sabado")});
            this.WeekDayscheckedComboBoxEdit.Size = new System.Drawing.Size(159, 20);
            this.WeekDayscheckedComboBoxEdit.StyleController = this.layoutControl1;
            this.WeekDayscheckedComboBoxEdit.TabIndex = 31;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(31, 207);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(103, 20);
            this.label5.TabIndex = 30;
            this.label5.Text = "Dias de la Semana:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(393, 118);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(90, 20);
            this.label4.TabIndex = 28;
            this.label4.Text = "Minutos.";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(219, 118);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 20);
            this.label3.TabIndex = 27;
            this.label3.Text = "Cada:";
            // 
            // Reintentoslabel
            // 
            this.Reintentoslabel.Location = new System.Drawing.Point(31, 118);
            this.Reintentoslabel.Name = "Reintentoslabel";
            this.Reintentoslabel.Size = new System.Drawing.Size(59, 20);
            this.Reintentoslabel.TabIndex = 21;
            this.Reintentoslabel.Text = "Reintentos:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(219, 94);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 20);
            this.label2.TabIndex = 19;
            this.label2.Text = "Hora:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(31, 94);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 20);
            this.label1.TabIndex = 18;
            this.label1.Text = "Dias Atras:";
            // 
            // DescargasSimultaneasSpinEdit
            // 
            this.DescargasSimultaneasSpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.DescargasSimultaneasSpinEdit.Location = new System.Drawing.Point(355, 275);
            this.DescargasSimultaneasSpinEdit.Name = "DescargasSimultaneasSpinEdit";
            this.DescargasSimultaneasSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.DescargasSimultaneasSpinEdit.Properties.Mask.EditMask = "d";
            this.DescargasSimultaneasSpinEdit.Size = new System.Drawing.Size(128, 20);
            this.DescargasSimultaneasSpinEdit.StyleController = this.layoutControl1;
            toolTipTitleItem1.Text = "Descargas simultáneas";
            toolTipItem1.Text = "Define la cantidad de descargas a realizar ";
            toolTipTitleItem2.Text = "Fabrikam Sistemas";
            superToolTip1.Items.Add(toolTipTitleItem1);
            superToolTip1.Items.Add(toolTipItem1);
            superToolTip1.Items.Add(toolTipSeparatorItem1);
            superToolTip1.Items.Add(toolTipTitleItem2);
            this.DescargasSimultaneasSpinEdit.SuperTip = superToolTip1;
            this.DescargasSimultaneasSpinEdit.TabIndex = 5;
            // 
            // ExtraccionesSimultaneasSpinEdit
            // 
            this.ExtraccionesSimultaneasSpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.ExtraccionesSimultaneasSpinEdit.Location = new System.Drawing.Point(166, 299);
            this.ExtraccionesSimultaneasSpinEdit.Name = "ExtraccionesSimultaneasSpinEdit";
            this.ExtraccionesSimultaneasSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ExtraccionesSimultaneasSpinEdit.Properties.Mask.EditMask = "d";
            this.ExtraccionesSimultaneasSpinEdit.Size = new System.Drawing.Size(50, 20);
            this.ExtraccionesSimultaneasSpinEdit.StyleController = this.layoutControl1;
            toolTipTitleItem3.Text = "Extracciones sumultáneas";
            toolTipItem2.Text = "Define la cantidad de extracciones a realizar ";
            toolTipTitleItem4.Text = "Fabrikam Sistemas";
            superToolTip2.Items.Add(toolTipTitleItem3);
            superToolTip2.Items.Add(toolTipItem2);
            superToolTip2.Items.Add(toolTipSeparatorItem2);
            superToolTip2.Items.Add(toolTipTitleItem4);
            this.ExtraccionesSimultaneasSpinEdit.SuperTip = superToolTip2;
            this.ExtraccionesSimultaneasSpinEdit.TabIndex = 6;
            // 
            // ImportacionesSimultaneasSpinEdit
            // 
            this.ImportacionesSimultaneasSpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.ImportacionesSimultaneasSpinEdit.Location = new System.Drawing.Point(355, 299);
            this.ImportacionesSimultaneasSpinEdit.Name = "ImportacionesSimultaneasSpinEdit";
            this.ImportacionesSimultaneasSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ImportacionesSimultaneasSpinEdit.Properties.Mask.EditMask = "d";
            this.ImportacionesSimultaneasSpinEdit.Size = new System.Drawing.Size(128, 20);
            this.ImportacionesSimultaneasSpinEdit.StyleController = this.layoutControl1;
            toolTipTitleItem5.Text = "Importaciones simultáneas";
            toolTipItem3.Text = "Define la cantidad de importaciones a realizar ";
            toolTipTitleItem6.Text = "Fabrikam Sistemas";
            superToolTip3.Items.Add(toolTipTitleItem5);
            superToolTip3.Items.Add(toolTipItem3);
            superToolTip3.Items.Add(toolTipSeparatorItem3);
            superToolTip3.Items.Add(toolTipTitleItem6);
            this.ImportacionesSimultaneasSpinEdit.SuperTip = superToolTip3;
            this.ImportacionesSimultaneasSpinEdit.TabIndex = 7;
            // 
            // PuertoSpinEdit
            // 
            this.PuertoSpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.PuertoSpinEdit.Location = new System.Drawing.Point(375, 185);
            this.PuertoSpinEdit.Name = "PuertoSpinEdit";
            this.PuertoSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.PuertoSpinEdit.Properties.Mask.EditMask = "d";
            this.PuertoSpinEdit.Size = new System.Drawing.Size(108, 20);
            this.PuertoSpinEdit.StyleController = this.layoutControl1;
            toolTipTitleItem7.Text = "Puerto";
            toolTipItem4.Text = "Define el puerto en el cual se ejecutara el servicio";
            toolTipTitleItem8.Text = "Fabrikam Sistemas";
            superToolTip4.Items.Add(toolTipTitleItem7);
            superToolTip4.Items.Add(toolTipItem4);
            superToolTip4.Items.Add(toolTipSeparatorItem4);
            superToolTip4.Items.Add(toolTipTitleItem8);
            this.PuertoSpinEdit.SuperTip = superToolTip4;
            this.PuertoSpinEdit.TabIndex = 9;
            // 
            // TiempoVidaSolicitudSpinEdit
            // 
            this.TiempoVidaSolicitudSpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.TiempoVidaSolicitudSpinEdit.Location = new System.Drawing.Point(166, 275);
            this.TiempoVidaSolicitudSpinEdit.Name = "TiempoVidaSolicitudSpinEdit";
            this.TiempoVidaSolicitudSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.TiempoVidaSolicitudSpinEdit.Properties.Mask.EditMask = "d";
            this.TiempoVidaSolicitudSpinEdit.Properties.MaxValue = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.TiempoVidaSolicitudSpinEdit.Size = new System.Drawing.Size(50, 20);
            this.TiempoVidaSolicitudSpinEdit.StyleController = this.layoutControl1;
            toolTipTitleItem9.Text = "Horas de vida de solicitud.";
            toolTipItem5.Text = "Establece las horas en las que la solicitud se toman como validas antes de marcarlas como vencidas.";
            toolTipTitleItem10.Text = "Fabrikam Sistemas";
            superToolTip5.Items.Add(toolTipTitleItem9);
            superToolTip5.Items.Add(toolTipItem5);
            superToolTip5.Items.Add(toolTipSeparatorItem5);
            superToolTip5.Items.Add(toolTipTitleItem10);
            this.TiempoVidaSolicitudSpinEdit.SuperTip = superToolTip5;
            this.TiempoVidaSolicitudSpinEdit.TabIndex = 10;
            // 
            // UsuarioLookUpEdit
            // 
            this.UsuarioLookUpEdit.Location = new System.Drawing.Point(166, 185);
            this.UsuarioLookUpEdit.Name = "UsuarioLookUpEdit";
            this.UsuarioLookUpEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.UsuarioLookUpEdit.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("INICPW", "Iniciales"),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("NOMBREPW", "Nombre")});
            this.UsuarioLookUpEdit.Properties.DisplayMember = "INICPW";
            this.UsuarioLookUpEdit.Properties.NullText = "";
            this.UsuarioLookUpEdit.Properties.PopupSizeable = false;
            this.UsuarioLookUpEdit.Properties.ValueMember = "INICPW";
            this.UsuarioLookUpEdit.Size = new System.Drawing.Size(164, 20);
            this.UsuarioLookUpEdit.StyleController = this.layoutControl1;
            toolTipTitleItem11.Text = "Usuario";
            toolTipItem6.Text = "Define el usuario el cual ejecutara los procesos";
            toolTipTitleItem12.Text = "Fabrikam Sistemas";
            superToolTip6.Items.Add(toolTipTitleItem11);
            superToolTip6.Items.Add(toolTipItem6);
            superToolTip6.Items.Add(toolTipSeparatorItem6);
            superToolTip6.Items.Add(toolTipTitleItem12);
            this.UsuarioLookUpEdit.SuperTip = superToolTip6;
            this.UsuarioLookUpEdit.TabIndex = 8;
            // 
            // RutaInstalacionTextEdit
            // 
            this.RutaInstalacionTextEdit.Location = new System.Drawing.Point(166, 71);
            this.RutaInstalacionTextEdit.Name = "RutaInstalacionTextEdit";
            this.RutaInstalacionTextEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.RutaInstalacionTextEdit.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.RutaInstalacionTextEdit_Properties_ButtonClick);
            this.RutaInstalacionTextEdit.Size = new System.Drawing.Size(317, 20);
            this.RutaInstalacionTextEdit.StyleController = this.layoutControl1;
            toolTipTitleItem13.Text = "Ruta de Instalación";
            toolTipItem7.Text = "Especifica la ruta donde se instalara el servicio.";
            toolTipTitleItem14.Text = "Fabrikam Sistemas";
            superToolTip7.Items.Add(toolTipTitleItem13);
            superToolTip7.Items.Add(toolTipItem7);
            superToolTip7.Items.Add(toolTipSeparatorItem7);
            superToolTip7.Items.Add(toolTipTitleItem14);
            this.RutaInstalacionTextEdit.SuperTip = superToolTip7;
            this.RutaInstalacionTextEdit.TabIndex = 4;
            // 
            // comboBoxEditUsuarioWindows
            // 
            this.comboBoxEditUsuarioWindows.Location = new System.Drawing.Point(166, 209);
            this.comboBoxEditUsuarioWindows.Name = "comboBoxEditUsuarioWindows";
            this.comboBoxEditUsuarioWindows.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditUsuarioWindows.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.comboBoxEditUsuarioWindows_Properties_ButtonClick);
            this.comboBoxEditUsuarioWindows.Size = new System.Drawing.Size(317, 20);
            this.comboBoxEditUsuarioWindows.StyleController = this.layoutControl1;
            toolTipTitleItem15.Text = "Usuario Windows";
            toolTipItem8.Text = "Especifica el usuario de windows donde se ejecutara el Tray";
            toolTipTitleItem16.Text = "Fabrikam Sistemas";
            superToolTip8.Items.Add(toolTipTitleItem15);
            superToolTip8.Items.Add(toolTipItem8);
            superToolTip8.Items.Add(toolTipSeparatorItem8);
            superToolTip8.Items.Add(toolTipTitleItem16);
            this.comboBoxEditUsuarioWindows.SuperTip = superToolTip8;
            this.comboBoxEditUsuarioWindows.TabIndex = 11;
            // 
            // TipoServiciocomboBoxEdit
            // 
            this.TipoServiciocomboBoxEdit.Location = new System.Drawing.Point(166, 95);
            this.TipoServiciocomboBoxEdit.Name = "TipoServiciocomboBoxEdit";
            this.TipoServiciocomboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.TipoServiciocomboBoxEdit.Properties.Items.AddRange(new object[] {
            "PRODUCTIVO",
            "PRUEBAS"});
            this.TipoServiciocomboBoxEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.TipoServiciocomboBoxEdit.Size = new System.Drawing.Size(317, 20);
            this.TipoServiciocomboBoxEdit.StyleController = this.layoutControl1;
            this.TipoServiciocomboBoxEdit.TabIndex = 12;
            // 
            // SemanalcheckEdit
            // 
            this.SemanalcheckEdit.Location = new System.Drawing.Point(31, 184);
            this.SemanalcheckEdit.Name = "SemanalcheckEdit";
            this.SemanalcheckEdit.Properties.Caption = "Semanal";
            this.SemanalcheckEdit.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.SemanalcheckEdit.Size = new System.Drawing.Size(452, 19);
            this.SemanalcheckEdit.StyleController = this.layoutControl1;
            this.SemanalcheckEdit.TabIndex = 13;
            // 
            // MensualcheckEdit
            // 
            this.MensualcheckEdit.Location = new System.Drawing.Point(31, 231);
            this.MensualcheckEdit.Name = "MensualcheckEdit";
            this.MensualcheckEdit.Properties.Caption = "Mensual";
            this.MensualcheckEdit.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.MensualcheckEdit.Size = new System.Drawing.Size(452, 19);
            this.MensualcheckEdit.StyleController = this.layoutControl1;
            this.MensualcheckEdit.TabIndex = 15;
            // 
            // DiariocheckEdit
            // 
            this.DiariocheckEdit.Location = new System.Drawing.Point(31, 71);
            this.DiariocheckEdit.Name = "DiariocheckEdit";
            this.DiariocheckEdit.Properties.Caption = "Diario";
            this.DiariocheckEdit.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.DiariocheckEdit.Size = new System.Drawing.Size(452, 19);
            this.DiariocheckEdit.StyleController = this.layoutControl1;
            this.DiariocheckEdit.TabIndex = 14;
            // 
            // ReintentostextEdit
            // 
            this.ReintentostextEdit.EditValue = "3";
            this.ReintentostextEdit.Location = new System.Drawing.Point(94, 118);
            this.ReintentostextEdit.Name = "ReintentostextEdit";
            this.ReintentostextEdit.Properties.Mask.EditMask = "[1-9]";
            this.ReintentostextEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.ReintentostextEdit.Size = new System.Drawing.Size(121, 20);
            this.ReintentostextEdit.StyleController = this.layoutControl1;
            this.ReintentostextEdit.TabIndex = 20;
            // 
            // DiasAtrastextEdit
            // 
            this.DiasAtrastextEdit.EditValue = "4";
            this.DiasAtrastextEdit.Location = new System.Drawing.Point(94, 94);
            this.DiasAtrastextEdit.Name = "DiasAtrastextEdit";
            this.DiasAtrastextEdit.Properties.Mask.EditMask = "[1-9]";
            this.DiasAtrastextEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.DiasAtrastextEdit.Size = new System.Drawing.Size(121, 20);
            this.DiasAtrastextEdit.StyleController = this.layoutControl1;
            this.DiasAtrastextEdit.TabIndex = 25;
            // 
            // RetryTimetextEdit
            // 
            this.RetryTimetextEdit.EditValue = "15";
            this.RetryTimetextEdit.Location = new System.Drawing.Point(300, 118);
            this.RetryTimetextEdit.Name = "RetryTimetextEdit";
            this.RetryTimetextEdit.Properties.Mask.EditMask = "([1-9]|[1-5][0-9]|60)";
            this.RetryTimetextEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.RetryTimetextEdit.Size = new System.Drawing.Size(89, 20);
            this.RetryTimetextEdit.StyleController = this.layoutControl1;
            this.RetryTimetextEdit.TabIndex = 26;
            // 
            // AddProjectSimpleButton
            // 
            this.AddProjectSimpleButton.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("AddProjectSimpleButton.ImageOptions.Image")));
            this.AddProjectSimpleButton.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.AddProjectSimpleButton.Location = new System.Drawing.Point(31, 621);
            this.AddProjectSimpleButton.Name = "AddProjectSimpleButton";
            this.AddProjectSimpleButton.Size = new System.Drawing.Size(224, 22);
            this.AddProjectSimpleButton.StyleController = this.layoutControl1;
            this.AddProjectSimpleButton.TabIndex = 43;
            this.AddProjectSimpleButton.Text = "Agregar";
            this.AddProjectSimpleButton.Click += new System.EventHandler(this.AddProjectSimpleButton_Click);
            // 
            // RemoveProjectSimpleButton
            // 
            this.RemoveProjectSimpleButton.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("RemoveProjectSimpleButton.ImageOptions.Image")));
            this.RemoveProjectSimpleButton.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.RemoveProjectSimpleButton.Location = new System.Drawing.Point(259, 621);
            this.RemoveProjectSimpleButton.Name = "RemoveProjectSimpleButton";
            this.RemoveProjectSimpleButton.Size = new System.Drawing.Size(224, 22);
            this.RemoveProjectSimpleButton.StyleController = this.layoutControl1;
            this.RemoveProjectSimpleButton.TabIndex = 44;
            this.RemoveProjectSimpleButton.Text = "Remover";
            this.RemoveProjectSimpleButton.Click += new System.EventHandler(this.RemoveProjectSimpleButton_Click);
            // 
            // SourcePermissionsComboBoxEdit
            // 
            this.SourcePermissionsComboBoxEdit.Location = new System.Drawing.Point(166, 161);
            this.SourcePermissionsComboBoxEdit.Name = "SourcePermissionsComboBoxEdit";
            this.SourcePermissionsComboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.SourcePermissionsComboBoxEdit.Properties.Items.AddRange(new object[] {
            "Archivo de Configuración",
            "Minetra Corp"});
            this.SourcePermissionsComboBoxEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.SourcePermissionsComboBoxEdit.Size = new System.Drawing.Size(317, 20);
            this.SourcePermissionsComboBoxEdit.StyleController = this.layoutControl1;
            this.SourcePermissionsComboBoxEdit.TabIndex = 45;
            this.SourcePermissionsComboBoxEdit.SelectedIndexChanged += new System.EventHandler(this.SourcePermissionsComboBoxEdit_SelectedIndexChanged);
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.tabbedControlGroup2});
            this.Root.Name = "Root";
            this.Root.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 5, 5);
            this.Root.Size = new System.Drawing.Size(514, 699);
            this.Root.TextVisible = false;
            // 
            // tabbedControlGroup2
            // 
            this.tabbedControlGroup2.Location = new System.Drawing.Point(0, 0);
            this.tabbedControlGroup2.Name = "tabbedControlGroup2";
            this.tabbedControlGroup2.SelectedTabPage = this.layoutControlGroup7;
            this.tabbedControlGroup2.Size = new System.Drawing.Size(504, 689);
            this.tabbedControlGroup2.TabPages.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup1,
            this.layoutControlGroup7});
            this.tabbedControlGroup2.Text = "Menus";
            // 
            // layoutControlGroup7
            // 
            this.layoutControlGroup7.CustomizationFormText = "Tareas automaticas";
            this.layoutControlGroup7.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup9,
            this.layoutControlGroup8});
            this.layoutControlGroup7.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup7.Name = "layoutControlGroup7";
            this.layoutControlGroup7.Size = new System.Drawing.Size(480, 643);
            this.layoutControlGroup7.Text = "Tareas Automaticas";
            // 
            // layoutControlGroup9
            // 
            this.layoutControlGroup9.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem5,
            this.layoutControlItem10,
            this.layoutControlItem20,
            this.layoutControlItem19,
            this.layoutControlItem23,
            this.layoutControlItem22,
            this.layoutControlItem11,
            this.layoutControlItem21,
            this.layoutControlItem25,
            this.layoutControlItem26,
            this.layoutControlItem5});
            this.layoutControlGroup9.Location = new System.Drawing.Point(0, 113);
            this.layoutControlGroup9.Name = "layoutControlGroup9";
            this.layoutControlGroup9.Size = new System.Drawing.Size(480, 530);
            this.layoutControlGroup9.Text = "Repasos";
            // 
            // emptySpaceItem5
            // 
            this.emptySpaceItem5.AllowHotTrack = false;
            this.emptySpaceItem5.Location = new System.Drawing.Point(0, 94);
            this.emptySpaceItem5.Name = "emptySpaceItem5";
            this.emptySpaceItem5.Size = new System.Drawing.Size(456, 394);
            this.emptySpaceItem5.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.SemanalcheckEdit;
            this.layoutControlItem10.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Size = new System.Drawing.Size(456, 23);
            this.layoutControlItem10.Text = "CheckSemanal";
            this.layoutControlItem10.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem10.TextVisible = false;
            // 
            // layoutControlItem20
            // 
            this.layoutControlItem20.Control = this.label5;
            this.layoutControlItem20.Location = new System.Drawing.Point(0, 23);
            this.layoutControlItem20.Name = "layoutControlItem20";
            this.layoutControlItem20.Size = new System.Drawing.Size(107, 24);
            this.layoutControlItem20.Text = "LabelDiasSemana";
            this.layoutControlItem20.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem20.TextVisible = false;
            // 
            // layoutControlItem19
            // 
            this.layoutControlItem19.Control = this.WeekDayscheckedComboBoxEdit;
            this.layoutControlItem19.Location = new System.Drawing.Point(107, 23);
            this.layoutControlItem19.Name = "layoutControlItem19";
            this.layoutControlItem19.Size = new System.Drawing.Size(163, 24);
            this.layoutControlItem19.Text = "ComboDias";
            this.layoutControlItem19.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem19.TextVisible = false;
            // 
            // layoutControlItem23
            // 
            this.layoutControlItem23.Control = this.label7;
            this.layoutControlItem23.Location = new System.Drawing.Point(270, 23);
            this.layoutControlItem23.Name = "layoutControlItem23";
            this.layoutControlItem23.Size = new System.Drawing.Size(44, 24);
            this.layoutControlItem23.Text = "LabelHoraSemanal";
            this.layoutControlItem23.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem23.TextVisible = false;
            // 
            // layoutControlItem22
            // 
            this.layoutControlItem22.Control = this.WeekTimeEdit;
            this.layoutControlItem22.Location = new System.Drawing.Point(314, 23);
            this.layoutControlItem22.Name = "layoutControlItem22";
            this.layoutControlItem22.Size = new System.Drawing.Size(142, 24);
            this.layoutControlItem22.Text = "PickerHora";
            this.layoutControlItem22.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem22.TextVisible = false;
            // 
            // layoutControlItem11
            // 
            this.layoutControlItem11.Control = this.MensualcheckEdit;
            this.layoutControlItem11.Location = new System.Drawing.Point(0, 47);
            this.layoutControlItem11.Name = "layoutControlItem11";
            this.layoutControlItem11.Size = new System.Drawing.Size(456, 23);
            this.layoutControlItem11.Text = "CheckMensual";
            this.layoutControlItem11.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem11.TextVisible = false;
            // 
            // layoutControlItem21
            // 
            this.layoutControlItem21.Control = this.DaysOfMonthPopupContainerEdit;
            this.layoutControlItem21.Location = new System.Drawing.Point(107, 70);
            this.layoutControlItem21.MinSize = new System.Drawing.Size(54, 24);
            this.layoutControlItem21.Name = "layoutControlItem21";
            this.layoutControlItem21.Size = new System.Drawing.Size(163, 24);
            this.layoutControlItem21.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem21.Text = "PickerDiaMes";
            this.layoutControlItem21.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem21.TextVisible = false;
            // 
            // layoutControlItem25
            // 
            this.layoutControlItem25.Control = this.label8;
            this.layoutControlItem25.Location = new System.Drawing.Point(270, 70);
            this.layoutControlItem25.MinSize = new System.Drawing.Size(24, 24);
            this.layoutControlItem25.Name = "layoutControlItem25";
            this.layoutControlItem25.Size = new System.Drawing.Size(44, 24);
            this.layoutControlItem25.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem25.Text = "LabelHora";
            this.layoutControlItem25.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem25.TextVisible = false;
            // 
            // layoutControlItem26
            // 
            this.layoutControlItem26.Control = this.MonthTimeEdit;
            this.layoutControlItem26.Location = new System.Drawing.Point(314, 70);
            this.layoutControlItem26.Name = "layoutControlItem26";
            this.layoutControlItem26.Size = new System.Drawing.Size(142, 24);
            this.layoutControlItem26.Text = "PickerHoraMensual";
            this.layoutControlItem26.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem26.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.label9;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 70);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(107, 24);
            this.layoutControlItem5.Text = "LabelDiaMes";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlGroup8
            // 
            this.layoutControlGroup8.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem14,
            this.layoutControlItem12,
            this.layoutControlItem24,
            this.layoutControlItem9,
            this.layoutControlItem18,
            this.layoutControlItem13,
            this.ReintentoslayoutControlItem,
            this.layoutControlItem16,
            this.layoutControlItem15,
            this.layoutControlItem17});
            this.layoutControlGroup8.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup8.Name = "layoutControlGroup8";
            this.layoutControlGroup8.Size = new System.Drawing.Size(480, 113);
            this.layoutControlGroup8.Text = "Descargas";
            // 
            // layoutControlItem14
            // 
            this.layoutControlItem14.Control = this.DiariocheckEdit;
            this.layoutControlItem14.ControlAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.layoutControlItem14.CustomizationFormText = "CheckDiario";
            this.layoutControlItem14.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem14.Name = "layoutControlItem14";
            this.layoutControlItem14.Size = new System.Drawing.Size(456, 23);
            this.layoutControlItem14.Text = "CheckDiario";
            this.layoutControlItem14.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem14.TextVisible = false;
            // 
            // layoutControlItem12
            // 
            this.layoutControlItem12.Control = this.label2;
            this.layoutControlItem12.CustomizationFormText = "LabelHora";
            this.layoutControlItem12.Location = new System.Drawing.Point(188, 23);
            this.layoutControlItem12.Name = "layoutControlItem12";
            this.layoutControlItem12.Size = new System.Drawing.Size(81, 24);
            this.layoutControlItem12.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem12.TextVisible = false;
            // 
            // layoutControlItem24
            // 
            this.layoutControlItem24.Control = this.DayTimeEdit;
            this.layoutControlItem24.CustomizationFormText = "PickerHora";
            this.layoutControlItem24.Location = new System.Drawing.Point(269, 23);
            this.layoutControlItem24.Name = "layoutControlItem24";
            this.layoutControlItem24.Size = new System.Drawing.Size(187, 24);
            this.layoutControlItem24.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem24.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.label1;
            this.layoutControlItem9.Location = new System.Drawing.Point(0, 23);
            this.layoutControlItem9.MaxSize = new System.Drawing.Size(63, 24);
            this.layoutControlItem9.MinSize = new System.Drawing.Size(63, 24);
            this.layoutControlItem9.Name = "layoutControlItem9";
            this.layoutControlItem9.Size = new System.Drawing.Size(63, 24);
            this.layoutControlItem9.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem9.Text = "LabelDias";
            this.layoutControlItem9.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem9.TextVisible = false;
            // 
            // layoutControlItem18
            // 
            this.layoutControlItem18.Control = this.DiasAtrastextEdit;
            this.layoutControlItem18.CustomizationFormText = "TextDias";
            this.layoutControlItem18.Location = new System.Drawing.Point(63, 23);
            this.layoutControlItem18.Name = "layoutControlItem18";
            this.layoutControlItem18.Size = new System.Drawing.Size(125, 24);
            this.layoutControlItem18.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem18.TextVisible = false;
            // 
            // layoutControlItem13
            // 
            this.layoutControlItem13.Control = this.Reintentoslabel;
            this.layoutControlItem13.Location = new System.Drawing.Point(0, 47);
            this.layoutControlItem13.MaxSize = new System.Drawing.Size(63, 24);
            this.layoutControlItem13.MinSize = new System.Drawing.Size(63, 24);
            this.layoutControlItem13.Name = "layoutControlItem13";
            this.layoutControlItem13.Size = new System.Drawing.Size(63, 24);
            this.layoutControlItem13.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem13.Text = "LabelReintentos";
            this.layoutControlItem13.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem13.TextVisible = false;
            // 
            // ReintentoslayoutControlItem
            // 
            this.ReintentoslayoutControlItem.Control = this.ReintentostextEdit;
            this.ReintentoslayoutControlItem.Location = new System.Drawing.Point(63, 47);
            this.ReintentoslayoutControlItem.Name = "ReintentoslayoutControlItem";
            this.ReintentoslayoutControlItem.Size = new System.Drawing.Size(125, 24);
            this.ReintentoslayoutControlItem.Text = "TextReintentos";
            this.ReintentoslayoutControlItem.TextSize = new System.Drawing.Size(0, 0);
            this.ReintentoslayoutControlItem.TextVisible = false;
            // 
            // layoutControlItem16
            // 
            this.layoutControlItem16.Control = this.label3;
            this.layoutControlItem16.Location = new System.Drawing.Point(188, 47);
            this.layoutControlItem16.Name = "layoutControlItem16";
            this.layoutControlItem16.Size = new System.Drawing.Size(81, 24);
            this.layoutControlItem16.Text = "LabelReintentoTiempo";
            this.layoutControlItem16.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem16.TextVisible = false;
            // 
            // layoutControlItem15
            // 
            this.layoutControlItem15.Control = this.RetryTimetextEdit;
            this.layoutControlItem15.Location = new System.Drawing.Point(269, 47);
            this.layoutControlItem15.Name = "layoutControlItem15";
            this.layoutControlItem15.Size = new System.Drawing.Size(93, 24);
            this.layoutControlItem15.Text = "TextReintentoTiempo";
            this.layoutControlItem15.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem15.TextVisible = false;
            // 
            // layoutControlItem17
            // 
            this.layoutControlItem17.Control = this.label4;
            this.layoutControlItem17.Location = new System.Drawing.Point(362, 47);
            this.layoutControlItem17.Name = "layoutControlItem17";
            this.layoutControlItem17.Size = new System.Drawing.Size(94, 24);
            this.layoutControlItem17.Text = "LabelMinutos";
            this.layoutControlItem17.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem17.TextVisible = false;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup5,
            this.layoutControlGroup6,
            this.layoutControlGroup4,
            this.layoutControlGroup2});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(480, 643);
            this.layoutControlGroup1.Text = "General";
            // 
            // layoutControlGroup5
            // 
            this.layoutControlGroup5.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.UsuarioCorpLayoutControlItem,
            this.layoutControlItem8,
            this.SourcePermissionsLayoutControlItem,
            this.layoutControlItem6});
            this.layoutControlGroup5.Location = new System.Drawing.Point(0, 90);
            this.layoutControlGroup5.Name = "layoutControlGroup5";
            this.layoutControlGroup5.Size = new System.Drawing.Size(480, 114);
            this.layoutControlGroup5.Text = "Configuración de Usuario";
            // 
            // UsuarioCorpLayoutControlItem
            // 
            this.UsuarioCorpLayoutControlItem.Control = this.UsuarioLookUpEdit;
            this.UsuarioCorpLayoutControlItem.Location = new System.Drawing.Point(0, 24);
            this.UsuarioCorpLayoutControlItem.Name = "UsuarioCorpLayoutControlItem";
            this.UsuarioCorpLayoutControlItem.Size = new System.Drawing.Size(303, 24);
            this.UsuarioCorpLayoutControlItem.Text = "Usuario:";
            this.UsuarioCorpLayoutControlItem.TextSize = new System.Drawing.Size(132, 13);
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.comboBoxEditUsuarioWindows;
            this.layoutControlItem8.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(456, 24);
            this.layoutControlItem8.Text = "Usuario de Windows";
            this.layoutControlItem8.TextSize = new System.Drawing.Size(132, 13);
            // 
            // SourcePermissionsLayoutControlItem
            // 
            this.SourcePermissionsLayoutControlItem.Control = this.SourcePermissionsComboBoxEdit;
            this.SourcePermissionsLayoutControlItem.Location = new System.Drawing.Point(0, 0);
            this.SourcePermissionsLayoutControlItem.Name = "SourcePermissionsLayoutControlItem";
            this.SourcePermissionsLayoutControlItem.Size = new System.Drawing.Size(456, 24);
            this.SourcePermissionsLayoutControlItem.Text = "Origen de Permisos";
            this.SourcePermissionsLayoutControlItem.TextSize = new System.Drawing.Size(132, 13);
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.PuertoSpinEdit;
            this.layoutControlItem6.Location = new System.Drawing.Point(303, 24);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(153, 24);
            this.layoutControlItem6.Text = "Puerto:";
            this.layoutControlItem6.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(36, 13);
            this.layoutControlItem6.TextToControlDistance = 5;
            // 
            // layoutControlGroup6
            // 
            this.layoutControlGroup6.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem7,
            this.layoutControlItem2,
            this.layoutControlItem3,
            this.layoutControlItem4});
            this.layoutControlGroup6.Location = new System.Drawing.Point(0, 204);
            this.layoutControlGroup6.Name = "layoutControlGroup6";
            this.layoutControlGroup6.Size = new System.Drawing.Size(480, 90);
            this.layoutControlGroup6.Text = "Configuración de Monitor";
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.TiempoVidaSolicitudSpinEdit;
            this.layoutControlItem7.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(189, 24);
            this.layoutControlItem7.Text = "Horas de vida de solicitud:";
            this.layoutControlItem7.TextSize = new System.Drawing.Size(132, 13);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.DescargasSimultaneasSpinEdit;
            this.layoutControlItem2.Location = new System.Drawing.Point(189, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(267, 24);
            this.layoutControlItem2.Text = "Descargas Simultaneas:";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(132, 13);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.ExtraccionesSimultaneasSpinEdit;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(189, 24);
            this.layoutControlItem3.Text = "Extracciones Simultaneas:";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(132, 13);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.ImportacionesSimultaneasSpinEdit;
            this.layoutControlItem4.Location = new System.Drawing.Point(189, 24);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(267, 24);
            this.layoutControlItem4.Text = "Importaciones Simultaneas:";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(132, 13);
            // 
            // layoutControlGroup4
            // 
            this.layoutControlGroup4.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.TipoServiciolayoutControlItem});
            this.layoutControlGroup4.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup4.Name = "layoutControlGroup4";
            this.layoutControlGroup4.Size = new System.Drawing.Size(480, 90);
            this.layoutControlGroup4.Text = "Configurar Ruta de Instalación";
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.RutaInstalacionTextEdit;
            this.layoutControlItem1.CustomizationFormText = "Ruta Instalación:";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(456, 24);
            this.layoutControlItem1.Text = "Ruta Instalación:";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(132, 13);
            // 
            // TipoServiciolayoutControlItem
            // 
            this.TipoServiciolayoutControlItem.Control = this.TipoServiciocomboBoxEdit;
            this.TipoServiciolayoutControlItem.Location = new System.Drawing.Point(0, 24);
            this.TipoServiciolayoutControlItem.Name = "TipoServiciolayoutControlItem";
            this.TipoServiciolayoutControlItem.Size = new System.Drawing.Size(456, 24);
            this.TipoServiciolayoutControlItem.Text = "TipoServicio";
            this.TipoServiciolayoutControlItem.TextSize = new System.Drawing.Size(132, 13);
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem27,
            this.AddProjectLayoutControlItem,
            this.RemoveProjectLayoutControlItem});
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 294);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Size = new System.Drawing.Size(480, 349);
            this.layoutControlGroup2.Text = "Configuración de proyectos";
            // 
            // layoutControlItem27
            // 
            this.layoutControlItem27.Control = this.ProjectsGridControl;
            this.layoutControlItem27.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem27.MaxSize = new System.Drawing.Size(0, 256);
            this.layoutControlItem27.MinSize = new System.Drawing.Size(104, 100);
            this.layoutControlItem27.Name = "layoutControlItem27";
            this.layoutControlItem27.Size = new System.Drawing.Size(456, 256);
            this.layoutControlItem27.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem27.Text = "GridProjects";
            this.layoutControlItem27.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem27.TextVisible = false;
            // 
            // AddProjectLayoutControlItem
            // 
            this.AddProjectLayoutControlItem.Control = this.AddProjectSimpleButton;
            this.AddProjectLayoutControlItem.Location = new System.Drawing.Point(0, 256);
            this.AddProjectLayoutControlItem.Name = "AddProjectLayoutControlItem";
            this.AddProjectLayoutControlItem.Size = new System.Drawing.Size(228, 51);
            this.AddProjectLayoutControlItem.Text = "AddProjectButton";
            this.AddProjectLayoutControlItem.TextSize = new System.Drawing.Size(0, 0);
            this.AddProjectLayoutControlItem.TextVisible = false;
            // 
            // RemoveProjectLayoutControlItem
            // 
            this.RemoveProjectLayoutControlItem.Control = this.RemoveProjectSimpleButton;
            this.RemoveProjectLayoutControlItem.Location = new System.Drawing.Point(228, 256);
            this.RemoveProjectLayoutControlItem.Name = "RemoveProjectLayoutControlItem";
            this.RemoveProjectLayoutControlItem.Size = new System.Drawing.Size(228, 51);
            this.RemoveProjectLayoutControlItem.Text = "RemoveProjectButton";
            this.RemoveProjectLayoutControlItem.TextSize = new System.Drawing.Size(0, 0);
            this.RemoveProjectLayoutControlItem.TextVisible = false;
            // 
            // RutaInstalacionXtraFolderBrowserDialog
            // 
            this.RutaInstalacionXtraFolderBrowserDialog.Description = "Seleccione la ubidación donde se instalará el servicio";
            this.RutaInstalacionXtraFolderBrowserDialog.Title = "Ruta de instalación";
            // 
            // CTRL_ConfigMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.Name = "CTRL_ConfigMonitor";
            this.Size = new System.Drawing.Size(514, 699);
            this.Load += new System.EventHandler(this.CTRL_ConfigMonitor_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ProjectsGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DayTimeEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WeekTimeEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MonthTimeEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DaysOfMonthPopupContainerEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DaysOfMonthpopupContainerControl)).EndInit();
            this.DaysOfMonthpopupContainerControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DaysOfMonthlistBoxControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WeekDayscheckedComboBoxEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DescargasSimultaneasSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ExtraccionesSimultaneasSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImportacionesSimultaneasSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PuertoSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TiempoVidaSolicitudSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UsuarioLookUpEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RutaInstalacionTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditUsuarioWindows.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TipoServiciocomboBoxEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SemanalcheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MensualcheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DiariocheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReintentostextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DiasAtrastextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RetryTimetextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SourcePermissionsComboBoxEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem23)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem25)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem24)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReintentoslayoutControlItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UsuarioCorpLayoutControlItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SourcePermissionsLayoutControlItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TipoServiciolayoutControlItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AddProjectLayoutControlItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RemoveProjectLayoutControlItem)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraEditors.SpinEdit DescargasSimultaneasSpinEdit;
        private DevExpress.XtraEditors.SpinEdit ExtraccionesSimultaneasSpinEdit;
        private DevExpress.XtraEditors.SpinEdit ImportacionesSimultaneasSpinEdit;
        private DevExpress.XtraEditors.SpinEdit PuertoSpinEdit;
        private DevExpress.XtraEditors.SpinEdit TiempoVidaSolicitudSpinEdit;
        private DevExpress.XtraEditors.LookUpEdit UsuarioLookUpEdit;
        private DevExpress.XtraEditors.ButtonEdit RutaInstalacionTextEdit;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraEditors.XtraFolderBrowserDialog RutaInstalacionXtraFolderBrowserDialog;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditUsuarioWindows;
        private DevExpress.XtraEditors.ComboBoxEdit TipoServiciocomboBoxEdit;
        private DevExpress.XtraEditors.CheckEdit SemanalcheckEdit;
        private DevExpress.XtraEditors.CheckEdit MensualcheckEdit;
        private DevExpress.XtraEditors.CheckEdit DiariocheckEdit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label Reintentoslabel;
        private DevExpress.XtraEditors.TextEdit ReintentostextEdit;
        private DevExpress.XtraEditors.TextEdit DiasAtrastextEdit;
        private DevExpress.XtraEditors.TextEdit RetryTimetextEdit;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem20;
        private DevExpress.XtraEditors.CheckedComboBoxEdit WeekDayscheckedComboBoxEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem19;
        private DevExpress.XtraEditors.PopupContainerControl DaysOfMonthpopupContainerControl;
        private DevExpress.XtraEditors.SimpleButton CancelarPopupsimpleButton;
        private DevExpress.XtraEditors.SimpleButton AceptarPopupsimpleButton;
        private System.Windows.Forms.Label label6;
        private DevExpress.XtraEditors.ListBoxControl DaysOfMonthlistBoxControl;
        private DevExpress.XtraEditors.PopupContainerEdit DaysOfMonthPopupContainerEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem21;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraLayout.LayoutControlItem ReintentoslayoutControlItem;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem15;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem17;
        private System.Windows.Forms.Label label7;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem23;
        private System.Windows.Forms.Label label8;
        private DevExpress.XtraEditors.TimeEdit DayTimeEdit;
        private DevExpress.XtraEditors.TimeEdit WeekTimeEdit;
        private DevExpress.XtraEditors.TimeEdit MonthTimeEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem24;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem26;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem22;
        private DevExpress.XtraGrid.GridControl ProjectsGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView ProjectsGridView;
        private DevExpress.XtraEditors.SimpleButton AddProjectSimpleButton;
        private DevExpress.XtraEditors.SimpleButton RemoveProjectSimpleButton;
        private DevExpress.XtraGrid.Columns.GridColumn ProjectIdGridColumn;
        private DevExpress.XtraGrid.Columns.GridColumn ProjectNameGridColumn;
        private DevExpress.XtraEditors.ComboBoxEdit SourcePermissionsComboBoxEdit;
        private DevExpress.XtraLayout.TabbedControlGroup tabbedControlGroup2;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem RemoveProjectLayoutControlItem;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup5;
        private DevExpress.XtraLayout.LayoutControlItem UsuarioCorpLayoutControlItem;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.LayoutControlItem SourcePermissionsLayoutControlItem;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem27;
        private DevExpress.XtraLayout.LayoutControlItem AddProjectLayoutControlItem;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup7;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup8;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup9;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem18;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem TipoServiciolayoutControlItem;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private System.Windows.Forms.Label label9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem25;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
    }
}
