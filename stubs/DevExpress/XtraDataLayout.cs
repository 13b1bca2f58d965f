// Stands in for the DevExpress WinForms controls (DevExpress.XtraDataLayout): the layout control as the designer of a
// data form places it; it lays out its items as LayoutControl does.
namespace DevExpress.XtraDataLayout
{
    public class DataLayoutControl : DevExpress.XtraLayout.LayoutControl
    {
    }
}
