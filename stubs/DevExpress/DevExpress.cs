// Stand-in for the DevExpress WinForms controls, which no registry serves here.
// It holds only the members WorkCard calls; the skins are not drawn.
namespace DevExpress.XtraEditors
{
    public class XtraForm : System.Windows.Forms.Form
    {
    }
}

namespace DevExpress.UserSkins
{
    public static class BonusSkins
    {
        public static void Register()
        {
        }
    }
}

namespace DevExpress.Skins
{
    public static class SkinManager
    {
        public static void EnableFormSkins()
        {
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public static readonly UserLookAndFeel Default = new UserLookAndFeel();

        public void SetSkinStyle(string skinName)
        {
        }
    }
}
