/*
 * Abstract base for server answers. XmlInclude lets XmlSerializer write and read each listed
 * subtype through an Answer reference.
 */
using System.Xml.Serialization;

namespace ClientServerCommon
{
    [XmlInclude(typeof(VersionInfoAnswer))]
    [XmlInclude(typeof(LicenseInfoAnswer))]
    [XmlInclude(typeof(TrialInfoAnswer))]
    [XmlInclude(typeof(PokerMasterLicenseAnswer))]
    public abstract class Answer
    {
    }
}
