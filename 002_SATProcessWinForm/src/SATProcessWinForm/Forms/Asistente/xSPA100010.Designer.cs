namespace SATProcessWinForm.Forms.Asistente
{
    partial class xSPA100010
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(xSPA100010));
            this.ribbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.SincronizarbarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.RibbonControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClientPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GeneralSmallImageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepositoryItemProgressBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // RibbonControl
            // 
            this.RibbonControl.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("RibbonControl.ApplicationButtonImageOptions.Image")));
            this.RibbonControl.ExpandCollapseItem.Id = 0;
            this.RibbonControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.SincronizarbarButtonItem});
            this.RibbonControl.MaxItemId = 11;
            this.RibbonControl.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPage1});
            this.RibbonControl.SearchEditItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.RibbonControl.SearchEditItem.EditWidth = 150;
            this.RibbonControl.SearchEditItem.Id = -5000;
            this.RibbonControl.SearchEditItem.ImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            this.RibbonControl.Size = new System.Drawing.Size(800, 130);
            this.RibbonControl.Toolbar.ShowCustomizeItem = false;
            // 
            // ClientPanel
            // 
            this.ClientPanel.Location = new System.Drawing.Point(0, 130);
            this.ClientPanel.Size = new System.Drawing.Size(800, 289);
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
            // ribbonPage1
            // 
            this.ribbonPage1.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup1});
            this.ribbonPage1.Name = "ribbonPage1";
            this.ribbonPage1.Text = "Procesos";
            // 
            // ribbonPageGroup1
            // 
            this.ribbonPageGroup1.ItemLinks.Add(this.SincronizarbarButtonItem);
            this.ribbonPageGroup1.Name = "ribbonPageGroup1";
            // 
            // SincronizarbarButtonItem
            // 
            this.SincronizarbarButtonItem.Caption = "Sincronizar";
            this.SincronizarbarButtonItem.Id = 10;
            this.SincronizarbarButtonItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("SincronizarbarButtonItem.ImageOptions.Image")));
            this.SincronizarbarButtonItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("SincronizarbarButtonItem.ImageOptions.LargeImage")));
            this.SincronizarbarButtonItem.Name = "SincronizarbarButtonItem";
            this.SincronizarbarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SincronizarbarButtonItem_ItemClick);
            // 
            // xSPA100010
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("xSPA100010.IconOptions.Icon")));
            this.Name = "xSPA100010";
            this.Text = "xSPA100010";
            this.Load += new System.EventHandler(this.xSPA100010_Load);
            ((System.ComponentModel.ISupportInitialize)(this.RibbonControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClientPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GeneralSmallImageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepositoryItemProgressBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraBars.BarButtonItem SincronizarbarButtonItem;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
    }
}
