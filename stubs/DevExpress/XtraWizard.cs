// Stands in for the DevExpress WinForms controls (DevExpress.XtraWizard): a wizard that shows one page at a time
// with its title and description, and the Back / Next / Cancel / Finish buttons. Leaving a page asks the page
// (PageValidating, with the direction); a refused page stays and its ErrorText is shown.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraWizard
{
    public enum Direction { Forward, Backward }

    public delegate void WizardPageValidatingEventHandler(object sender, WizardPageValidatingEventArgs e);

    public class WizardPageValidatingEventArgs : EventArgs
    {
        public WizardPageValidatingEventArgs(Direction direction) { Direction = direction; Valid = true; }
        public Direction Direction { get; }
        public bool Valid { get; set; }
        public string ErrorText { get; set; }
    }

    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);

    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page) { Page = page; }
        public BaseWizardPage Page { get; }
        /// <summary>True stops the wizard's own move to the next page.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>A page: a panel holding its controls, shown while it is the wizard's selected page.</summary>
    public class BaseWizardPage : Panel
    {
        private bool allowBack = true, allowNext = true, allowCancel = true;
        private string descriptionText;

        public BaseWizardPage() { Visible = false; Dock = DockStyle.Fill; }

        public event WizardPageValidatingEventHandler PageValidating;

        /// <summary>Raised when a button setting or the texts change, so the wizard redraws them.</summary>
        internal event EventHandler Changed;

        public bool AllowBack { get { return allowBack; } set { allowBack = value; OnChanged(); } }
        public bool AllowNext { get { return allowNext; } set { allowNext = value; OnChanged(); } }
        public bool AllowCancel { get { return allowCancel; } set { allowCancel = value; OnChanged(); } }

        public string DescriptionText { get { return descriptionText; } set { descriptionText = value; OnChanged(); } }

        public override string Text { get { return base.Text; } set { base.Text = value; OnChanged(); } }

        private void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }

        internal WizardPageValidatingEventArgs Validate(Direction direction)
        {
            WizardPageValidatingEventArgs e = new WizardPageValidatingEventArgs(direction);
            PageValidating?.Invoke(this, e);
            return e;
        }
    }

    public class WizardPage : BaseWizardPage
    {
    }

    /// <summary>First page: its introduction text above its controls.</summary>
    public class WelcomeWizardPage : BaseWizardPage
    {
        private readonly Label introduction = new Label { Dock = DockStyle.Top, Height = 80 };

        public WelcomeWizardPage() { Controls.Add(introduction); }

        public string IntroductionText { get { return introduction.Text; } set { introduction.Text = value; } }
    }

    /// <summary>Last page: its finish text above its controls; it shows Finish instead of Next.</summary>
    public class CompletionWizardPage : BaseWizardPage
    {
        private readonly Label finish = new Label { Dock = DockStyle.Top, Height = 60 };

        public CompletionWizardPage() { Controls.Add(finish); }

        public string FinishText { get { return finish.Text; } set { finish.Text = value; } }
    }

    public class WizardPageCollection : Collection<BaseWizardPage>
    {
        private readonly WizardControl owner;
        internal WizardPageCollection(WizardControl owner) { this.owner = owner; }

        public void AddRange(BaseWizardPage[] pages)
        {
            foreach (BaseWizardPage page in pages) Add(page);
        }

        protected override void InsertItem(int index, BaseWizardPage item)
        {
            base.InsertItem(index, item);
            owner.PageAdded(item);
        }
    }

    /// <summary>
    /// The wizard: a header with the selected page's title and description, the page, and the command buttons.
    /// Next raises NextClick and, unless handled, moves on; moving forward or back asks the page it leaves.
    /// Finish raises FinishClick and, unless cancelled, closes the form; Cancel closes it.
    /// </summary>
    public class WizardControl : Control, ISupportInitialize
    {
        private readonly Panel header = new Panel { Dock = DockStyle.Top, Height = 58, BackColor = Color.White };
        private readonly Label title = new Label { Location = new Point(12, 8), AutoSize = true };
        private readonly Label description = new Label { Location = new Point(24, 32), AutoSize = true };
        private readonly Panel body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12) };
        private readonly FlowLayoutPanel commands = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
        private readonly Button back = new Button { Name = "BackButton", Text = "< Atrás", Width = 84 };
        private readonly Button next = new Button { Name = "NextButton", Text = "Siguiente >", Width = 84 };
        private readonly Button cancel = new Button { Name = "CancelButton", Text = "Cancelar", Width = 84 };
        private readonly Button finish = new Button { Name = "FinishButton", Text = "Finalizar", Width = 84 };
        private BaseWizardPage selectedPage;

        public WizardControl()
        {
            Pages = new WizardPageCollection(this);
            title.Font = new Font(Font.FontFamily, 11f, FontStyle.Bold);
            header.Controls.AddRange(new Control[] { title, description });
            commands.Controls.AddRange(new Control[] { cancel, finish, next, back });
            Controls.Add(body);
            Controls.Add(header);
            Controls.Add(commands);
            back.Click += (s, e) => Move(-1);
            next.Click += (s, e) => OnNext();
            cancel.Click += (s, e) => { CancelClick?.Invoke(this, new CancelEventArgs()); FindForm()?.Close(); };
            finish.Click += (s, e) => OnFinish();
        }

        public WizardPageCollection Pages { get; }

        public event WizardCommandButtonClickEventHandler NextClick;
        public event CancelEventHandler FinishClick;
        public event CancelEventHandler CancelClick;

        /// <summary>
        /// The page shown. Setting a page after (before) the current one asks the current one with
        /// Direction.Forward (Backward); if it refuses, its ErrorText is shown and the page stays.
        /// </summary>
        public BaseWizardPage SelectedPage
        {
            get { return selectedPage; }
            set
            {
                // Under Mono a page whose handle is not created yet says InvokeRequired = false on any thread
                // (.NET asks its parent), so a worker thread may get here: the page is changed on the wizard's thread.
                if (IsHandleCreated && InvokeRequired)
                {
                    Invoke(new Action(() => SelectedPage = value));
                    return;
                }
                if (value == selectedPage || value == null) return;
                if (selectedPage != null && Created)
                {
                    Direction direction = Pages.IndexOf(value) > Pages.IndexOf(selectedPage) ? Direction.Forward : Direction.Backward;
                    WizardPageValidatingEventArgs e = selectedPage.Validate(direction);
                    if (!e.Valid)
                    {
                        if (!string.IsNullOrEmpty(e.ErrorText))
                            MessageBox.Show(FindForm(), e.ErrorText, Text ?? "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                Show(value);
            }
        }

        public void BeginInit() { }

        public void EndInit()
        {
            if (selectedPage == null && Pages.Count > 0) Show(Pages[0]);
        }

        internal void PageAdded(BaseWizardPage page)
        {
            body.Controls.Add(page);
            page.Changed += (s, e) => { if (s == selectedPage) ShowPageState(); };
        }

        private void Show(BaseWizardPage page)
        {
            if (selectedPage != null) selectedPage.Visible = false;
            selectedPage = page;
            page.Visible = true;
            page.BringToFront();
            ShowPageState();
        }

        private void ShowPageState()
        {
            int index = Pages.IndexOf(selectedPage);
            bool last = selectedPage is CompletionWizardPage || index == Pages.Count - 1;
            title.Text = selectedPage.Text;
            description.Text = selectedPage.DescriptionText;
            back.Enabled = index > 0 && selectedPage.AllowBack;
            next.Visible = !last;
            next.Enabled = selectedPage.AllowNext;
            finish.Visible = last;
            cancel.Enabled = selectedPage.AllowCancel;
        }

        private void Move(int step)
        {
            int index = Pages.IndexOf(selectedPage) + step;
            if (index >= 0 && index < Pages.Count) SelectedPage = Pages[index];
        }

        private void OnNext()
        {
            WizardCommandButtonClickEventArgs e = new WizardCommandButtonClickEventArgs(selectedPage);
            NextClick?.Invoke(this, e);
            if (!e.Handled) Move(1);
        }

        private void OnFinish()
        {
            CancelEventArgs e = new CancelEventArgs();
            FinishClick?.Invoke(this, e);
            if (!e.Cancel) FindForm()?.Close();
        }
    }
}
