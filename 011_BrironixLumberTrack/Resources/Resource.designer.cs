// Made by tools/resource-designer.sh from 011_BrironixLumberTrack/Resources with aapt; do not edit.
namespace Brironix.LumberTrack.Picking.Android {
    public partial class Resource {
        public partial class Attr {
        }
        public partial class Drawable {
            public const int empty = 0x7f020000;
        }
        public partial class Id {
            public const int SplitCalculatorDecButton = 0x7f050000;
            public const int SplitCalculatorDisburseEntry = 0x7f050001;
            public const int SplitCalculatorIncButton = 0x7f050002;
        }
        public partial class Layout {
            public const int SplitCalculatorPopUp = 0x7f030000;
        }
        public partial class Style {
            public const int Theme_LumbertrackPicking = 0x7f040000;
        }
    }
}
