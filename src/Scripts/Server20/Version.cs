/*
 * Holds a three-part build.major.minor version number, parses it from dotted text and formats it
 * back, and ranks this version against the latest one to choose an update action.
 */
namespace Server20
{
    public class Version
    {
        public int buildVersion;
        public int majorVersion;
        public int minorVersion;
        public eSystemOS clientOS;
        public int patchNoteNo;

        public Version()
        {
        }

        public Version(int build, int major, int minor)
        {
            this.buildVersion = build;
            this.majorVersion = major;
            this.minorVersion = minor;
        }

        public Version(string build, string major, string minor)
        {
            this.buildVersion = int.Parse(build);
            this.majorVersion = int.Parse(major);
            this.minorVersion = int.Parse(minor);
        }

        public Version(string version)
        {
            SetVersion(version);
        }

        public string GetVersion()
        {
            return string.Format("{0}.{1}.{2}", buildVersion, majorVersion, minorVersion);
        }

        public void SetVersion(string version)
        {
            string[] parsedVersion = version.Split(new char[] { '.' });

            buildVersion = int.Parse(parsedVersion[0]);
            majorVersion = int.Parse(parsedVersion[1]);
            minorVersion = int.Parse(parsedVersion[2]);
        }

        /// <summary>
        /// clientOS and patchNoteNo are serialized too, though no constructor or parser sets them.
        /// </summary>
        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }

        /// <summary>
        /// Compares build, then major, then minor, and stops at the first part that differs; if
        /// that part is higher here, or all parts are equal, the result is Ok. Example: 1.2.3
        /// against 1.2.5 gives ShallYouDownload, 1.1.9 against 1.2.0 gives HaveToDownload, and
        /// 0.9.9 against 1.0.0 gives Change.
        /// </summary>
        public eVersionCompareResultType CompareVersion(Version lastestVersion)
        {
            if (buildVersion < lastestVersion.buildVersion)
            {
                return eVersionCompareResultType.Change;
            }
            else if (buildVersion > lastestVersion.buildVersion)
            {
                return eVersionCompareResultType.Ok;
            }
            else if (majorVersion < lastestVersion.majorVersion)
            {
                return eVersionCompareResultType.HaveToDownload;
            }
            else if (majorVersion > lastestVersion.majorVersion)
            {
                return eVersionCompareResultType.Ok;
            }
            else if (minorVersion < lastestVersion.minorVersion)
            {
                return eVersionCompareResultType.ShallYouDownload;
            }
            else
            {
                return eVersionCompareResultType.Ok;
            }
        }
    }
}
