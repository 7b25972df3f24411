namespace Brironix.VelroDex.Common.Android
{
    /// <summary>The library's resource ids (generated from Resources/ in an Android build; the files are not in the repo).</summary>
    public partial class Resource
    {
        public partial class Animation
        {
            public const int abc_fade_in = 0x7f010000, abc_fade_out = 0x7f010001, abc_shrink_fade_out_from_bottom = 0x7f010002, design_bottom_sheet_slide_in = 0x7f010003;
        }

        public partial class Drawable
        {
            public const int ArrowLeft = 0x7f020000, Bars = 0x7f020001;
        }
    }
}
