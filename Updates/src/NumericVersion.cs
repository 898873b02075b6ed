/*
 * Represents a major.minor.patch version number that can be parsed from text, compared, copied and
 * printed through the IVersion interface. Parsing takes the first dotted run of digits found in
 * the string. When only two parts are found, Patch keeps its previous value, which is zero on a
 * new instance. Comparisons recognise only other NumericVersion instances, so any other IVersion
 * counts as neither newer nor equal.
 */
using System;
using System.Text.RegularExpressions;

namespace Updates
{
    public class NumericVersion : IVersion
    {
        private int _major, _minor, _patch;
        public int Major
        {
            get
            {
                return _major;
            }
            set
            {
                this._major = value;
            }
        }

        public int Minor
        {
            get
            {
                return _minor;
            }
            set
            {
                this._minor = value;
            }
        }

        public int Patch
        {
            get
            {
                return _patch;
            }
            set
            {
                this._patch = value;
            }
        }
        /// <summary>
        /// Patch keeps its default of zero, so new NumericVersion(1, 2) prints as 1.2.0.
        /// </summary>
        public NumericVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public NumericVersion(int major, int minor, int patch)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
        }

        public static NumericVersion CreateNumericVersion(string version)
        {
            return new NumericVersion(version);
        }

        public NumericVersion(String version)
        {
            setVersion(version);            
        }

        /// <summary>
        /// Throws on null or empty text and on text with no digits-dot-digits run. The patterns are
        /// unanchored, so "v1.2.3-beta" parses as 1.2.3 and "x1.2y" as major 1, minor 2.
        /// </summary>
        public void setVersion(String version)
        {
            if (version != null && !version.Equals(""))
            {
                // The three-part pattern must be tried first because the two-part pattern also
                // matches inside any three-part string and would lose the patch.
                Regex regVersionComplete = new Regex("(?<major>\\d+)\\.(?<minor>\\d+)\\.(?<patch>\\d+)");
                Regex regVersionMinor = new Regex("(?<major>\\d+)\\.(?<minor>\\d+)");

                if (regVersionComplete.IsMatch(version))
                {
                    Match matchCompleteVersion = regVersionComplete.Match(version);
                    try
                    {
                        // int.Parse can still fail on a digit run too large for an int, such as
                        // "99999999999.0.0", and the catch passes that exception on to the caller.
                        Major = int.Parse(matchCompleteVersion.Groups["major"].Value);
                        Minor = int.Parse(matchCompleteVersion.Groups["minor"].Value);
                        Patch = int.Parse(matchCompleteVersion.Groups["patch"].Value);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
                else
                    if (regVersionMinor.IsMatch(version))
                {
                    Match matchMinorVersion = regVersionMinor.Match(version);
                    try
                    {
                        Major = int.Parse(matchMinorVersion.Groups["major"].Value);
                        Minor = int.Parse(matchMinorVersion.Groups["minor"].Value);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
                else
                {
                    // Text with no dotted number at all, such as "beta", ends here.
                    throw new Exception("Invalida version string: '" + version + "'");
                }
            }
            else
            {
                throw new Exception("version is null or empty");
            }
        }

        /// <summary>
        /// Compares part by part: major first, then minor only when the majors tie, then patch only
        /// when both tie. For example, 2.0.0 is newer than 1.9.9, but 1.2.3 is not newer than
        /// 1.2.3. Null or a non-NumericVersion argument gives false.
        /// </summary>
        public bool isNewerThan(IVersion other)
        {
            bool isNewer = false;
            if (other != null && other is NumericVersion)
            {
                NumericVersion othrVer = (NumericVersion)other;
                if (this.Major > othrVer.Major)
                {
                    isNewer = true;
                }
                else if (this.Major == othrVer.Major && this.Minor > othrVer.Minor)
                {
                    isNewer = true;
                }
                else if (this.Major == othrVer.Major && this.Minor == othrVer.Minor && this.Patch > othrVer.Patch)
                {
                    isNewer = true;
                }
            }
            return isNewer;
        }
        /// <summary>
        /// True only when all three parts match. Null or a non-NumericVersion argument gives false.
        /// </summary>
        public bool isEqual(IVersion other)
        {
            bool isEqual = false;
            if (other is NumericVersion)
            {
                NumericVersion otherVer = (NumericVersion)other;
                if (other != null)
                {
                    if (Major == otherVer.Major && Minor == otherVer.Minor && Patch == otherVer.Patch)
                    {
                        isEqual = true;
                    }
                }
            }
            return isEqual;
        }

        public IVersion Clone()
        {
            // Copies the three ints into a new instance, so changing the clone leaves this one
            // untouched.
            return new NumericVersion(this.Major, this.Minor, this._patch);
        }

        public override string ToString()
        {
            // Always prints three parts, so a new instance parsed from "1.2" prints as "1.2.0".
            return Major + "." + Minor + "." + Patch;
        }
    }

}
