/*
 * Requests sent to the server. Request<TAnswer> ties each concrete request to the answer type it
 * expects. The non-generic base, with its XmlInclude list, lets XmlSerializer handle every request
 * through one Request reference.
 */
using System.Xml.Serialization;

namespace ClientServerCommon
{
    [XmlInclude(typeof(VersionInfoRequest))]
    [XmlInclude(typeof(LicenseInfoRequest))]
    [XmlInclude(typeof(TrialInfoRequest))]
    [XmlInclude(typeof(PokerMasterLicenseRequest))]
    public abstract class Request
    {
    }

    /// <summary>
    /// A request whose answer is TAnswer.
    /// </summary>
    public abstract class Request<TAnswer> : Request
        where TAnswer : Answer
    {
    }

    public class VersionInfoRequest : Request<VersionInfoAnswer>
    {
        public string CurrentClientVersion { get; set; }
    }

    /// <summary>
    /// It carries no data; its type alone selects the answer.
    /// </summary>
    public class LicenseInfoRequest : Request<LicenseInfoAnswer>
    {
    }

    public class TrialInfoRequest : Request<TrialInfoAnswer>
    {
    }

    public class PokerMasterLicenseRequest : Request<PokerMasterLicenseAnswer>
    {
    }
}
