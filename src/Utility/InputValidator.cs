/*
 * Checks strings against fixed patterns: account names, a password, IPv4 address parts, short
 * numbers, and text holding characters barred from paths or file names. Each public method returns
 * false for null or empty input before any pattern runs. The Is... validators return true for
 * acceptable input, while the two IsInvalid... methods return true when at least one barred
 * character is present.
 */
namespace MelsaVex.Helper.Utility
{
    using System;
    using System.Text.RegularExpressions;

    public class InputValidator
    {
        /// <summary>
        /// Anchored at both ends, so the whole name must be 1 to 16 letters, digits, dots,
        /// underscores or hyphens: 'a.b_c-1' passes and 'a b' fails.
        /// </summary>
        private static string m_strUserNameRegexText = @"^[a-zA-Z0-9._-]{1,16}$";
        private static RegexOptions m_UserNameRegexOptions = RegexOptions.IgnoreCase;

        /// <summary>
        /// The ^ sits mid-class, so it is a literal; a space or a hyphen anywhere makes the
        /// password fail.
        /// </summary>
        private static string m_strAmtPasswordRegexText = @"^[a-zA-Z0-9$!@#%&^*]{1,27}$";
        private static RegexOptions m_AmtPasswordRegexOptions = RegexOptions.None;

        private static string m_strIPSegmentRegexText = @"^[0-9]{1,3}$";
        private static RegexOptions m_IPSegmentRegexOptions = RegexOptions.IgnoreCase;

        private static string m_strNumericRegexText = @"^[0-9]{1,3}$";
        private static RegexOptions m_NumericRegexOptions = RegexOptions.IgnoreCase;

        /// <summary>
        /// Unanchored, so one barred character anywhere is enough; backslash is not in the set, so
        /// 'C:\dir' is flagged only because of its colon.
        /// </summary>
        private static string m_strInvalidFilePathCharacter = @"[/:*?""<>|]";
        private static RegexOptions m_InvalidFilePathCharacterRegexOptions = RegexOptions.IgnoreCase;

        /// <summary>
        /// Same set plus the backslash, escaped inside the verbatim string; the doubled quote is
        /// one literal quote.
        /// </summary>
        private static string m_strInvalidFilenameCharacter = @"[\\/:*?""<>|]";
        private static RegexOptions m_InvalidFilenameCharacterRegexOptions = RegexOptions.IgnoreCase;

        public static bool IsValidUserName(string strInputValue)
        {
            bool bValid = false;

            if (!string.IsNullOrEmpty(strInputValue))
            {
                bValid = System.Text.RegularExpressions.Regex.IsMatch(strInputValue, m_strUserNameRegexText, m_UserNameRegexOptions);
            }

            return bValid;
        }

        public static bool IsValidAmtPassword(string strInputValue)
        {
            bool bValid = false;

            if (!string.IsNullOrEmpty(strInputValue))
            {
                bValid = System.Text.RegularExpressions.Regex.IsMatch(strInputValue, m_strAmtPasswordRegexText, m_AmtPasswordRegexOptions);
            }

            return bValid;
        }

        public static bool IsValidIPSegment(string strInputValue)
        {
            bool bValid = false;

            if (!string.IsNullOrEmpty(strInputValue))
            {
                try
                {
                    // Three digits cannot overflow Int32, so the range check does the rest: '255'
                    // is accepted, '256' passes the pattern but fails the range, and '007' parses
                    // to 7 and is accepted.
                    if (System.Text.RegularExpressions.Regex.IsMatch(strInputValue, m_strIPSegmentRegexText, m_IPSegmentRegexOptions))
                    {
                        int segNumber = Int32.Parse(strInputValue);
                        if (segNumber >= 0 && segNumber <= 255)
                        {
                            bValid = true;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            return bValid;
        }

        public static bool IsNumeric(string strInputValue)
        {
            bool bValid = false;

            if (!string.IsNullOrEmpty(strInputValue))
            {
                try
                {
                    // Only unsigned whole numbers of one to three digits pass, so '1000', '-1' and
                    // '1.5' return false.
                    bValid = System.Text.RegularExpressions.Regex.IsMatch(strInputValue, m_strNumericRegexText, m_NumericRegexOptions);
                }
                catch (Exception)
                {

                }
            }

            return bValid;
        }

        public static bool IsInvalidFilePathCharacter(string strInputValue)
        {
            bool bValid = false;

            if (!string.IsNullOrEmpty(strInputValue))
            {
                try
                {
                    bValid = System.Text.RegularExpressions.Regex.IsMatch(strInputValue, m_strInvalidFilePathCharacter, m_InvalidFilePathCharacterRegexOptions);
                }
                catch (Exception)
                {

                }
            }

            return bValid;
        }

        public static bool IsInvalidFilenameCharacter(string strInputValue)
        {
            bool bValid = false;

            if (!string.IsNullOrEmpty(strInputValue))
            {
                try
                {
                    bValid = (strInputValue == "\\");
                    if (!bValid)
                    {
                        bValid = System.Text.RegularExpressions.Regex.IsMatch(strInputValue, m_strInvalidFilenameCharacter, m_InvalidFilenameCharacterRegexOptions);
                    }
                }
                catch (Exception)
                {

                }
            }

            return bValid;
        }

    }
}
