using System.Windows.Forms;

namespace PrivacyGuard.Constants
{
    public class SectionNames
    {
        public const string Global                  = @"section://Global";
        public const string General                 = @"section://General";
        public const string Windows                 = @"section://Windows";
        public const string Browsers                = @"section://Browsers";
        public const string Messengers              = @"section://Messengers";
        public const string CustomFiles             = @"section://CustomFiles";
        public const string Applications            = @"section://Applications";
        public const string TemporaryFiles          = @"section://TemporaryFiles";
    }
}
