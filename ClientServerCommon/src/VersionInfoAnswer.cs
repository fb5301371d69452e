/*
 * Plain data for a version-check answer: two flags and a version string.
 */
namespace ClientServerCommon
{
    public class VersionInfoAnswer : Answer
    {
        public bool IsUnsupported { get; set; }

        public bool IsRequired { get; set; }

        public string CurrentVersion { get; set; }
    }
}
