// The ids of the resources under Resources/, as the Android build would generate them (kept by hand here).
namespace GartaDor.AppMessages.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int acaolistagemclinicasazul = 0x7f020000;
            public const int avaliacao = 0x7f020001;
            public const int avaliacaonotification = 0x7f020002;
            public const int daeleditor = 0x7f020003;
            public const int daeleditornotification = 0x7f020004;
            public const int filtro = 0x7f020005;
            public const int home = 0x7f020006;
            public const int homeazulmenu = 0x7f020007;
            public const int homecinzamenu = 0x7f020008;
            public const int ic_radio_button_checked = 0x7f020009;
            public const int ic_radio_button_unchecked = 0x7f02000a;
            public const int icon = 0x7f02000b;
            public const int igos = 0x7f02000c;
            public const int igosnotification = 0x7f02000d;
            public const int infoazulmenu = 0x7f02000e;
            public const int infocinzamenu = 0x7f02000f;
            public const int messages = 0x7f020010;
            public const int multihil = 0x7f020011;
            public const int multihilnotification = 0x7f020012;
            public const int ocupa = 0x7f020013;
            public const int ocupanotification = 0x7f020014;
            public const int redbutton_bg = 0x7f020015;
            public const int semborda = 0x7f020016;
            public const int synxis = 0x7f020017;
            public const int synxisnotification = 0x7f020018;
            public const int transparent_icon = 0x7f020019;
        }

        public partial class Id
        {
            public const int iconeTab = 0x7f030000;
            public const int textTab = 0x7f030001;
        }

        public partial class Layout
        {
            public const int customTab = 0x7f040000;
        }

        public partial class Style
        {
            public const int AppTheme_Bar = 0x7f050000;
        }
    }
}
