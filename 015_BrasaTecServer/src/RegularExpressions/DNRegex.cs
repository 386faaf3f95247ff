/*
 * Wraps .NET Regex for three jobs: checking that a pattern compiles, testing input against it, and
 * listing every match with its groups as XML. Each call builds a new Regex and turns any
 * exception, such as a bad pattern, into a false result instead of throwing. AllowMultiLineInput
 * decides whether ^ and $ also match at line breaks; the compile check ignores it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace BrasaTec.Server.RegularExpressions
{
    public class DNRegex
    {
        #region Public Fields
        /// <summary>
        /// Gets or sets a value indicating whether the expression is allowed to be multiline.
        /// </summary>
        /// <returns><c>true</c>, if the expression is allowed to be multiline; otherwise, <c>false</c>.</returns>
        /// <value><c>true</c> to allow multiline expressions; otherwise, <c>false</c>.</value>
        public Boolean AllowMultiLineInput { get; set; }
        #endregion

        #region Contructors and Destructors
        public DNRegex()
        {
            // Multiline is on by default, so a caller must clear it before matching to anchor only
            // at the whole input's start and end.
            AllowMultiLineInput = true;
        }
        #endregion

        #region Public Methods
        public Boolean ValidateRegularExpression(String regexString)
        {
            try
            {
                // Building the Regex is the entire check: an invalid pattern throws and becomes
                // false.
                Regex rX = new Regex(regexString);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public Boolean MatchesRegularExpression(String inputString, String regexString)
        {
            try
            {
                Regex rX = new Regex(regexString, AllowMultiLineInput ? RegexOptions.Multiline : RegexOptions.None);
                return rX.IsMatch(inputString);
            }
            catch
            {
                return false;
            }
        }
        public Boolean ParseWithRegularExpression(
            String inputString, String regexString, out String matchResultsXml)
        {
            try
            {
                Regex rX = new Regex(regexString, AllowMultiLineInput ? RegexOptions.Multiline : RegexOptions.None);
                MatchCollection matches = rX.Matches(inputString);
                List<DNRegexMatchValue> matchValues = new List<DNRegexMatchValue>();
                foreach (Match match in matches)
                {
                    DNRegexMatchValue matchValue = new DNRegexMatchValue() { Value = match.Value };
                    Int32 i = 0;
                    foreach (Group group in match.Groups)
                    {
                        // The counter pairs each group with the name for its position, so group 0
                        // is the whole match. For example, (\d)(?<y>x) yields groups named "0",
                        // "1" and "y", since named groups are numbered after unnamed ones.
                        DNRegexGroupValue regexGroupValue = new DNRegexGroupValue() { Name = rX.GroupNameFromNumber(i++), Value = group.Value };
                        matchValue.Groups.Add(regexGroupValue);
                    }
                    matchValues.Add(matchValue);
                }
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<DNRegexMatchValue>));
                StringWriter stringWriter = new StringWriter();
                xmlSerializer.Serialize(stringWriter, matchValues);
                matchResultsXml = stringWriter.ToString();

                // With zero matches the XML still holds an empty list, but the method returns
                // false.
                return matches.Count > 0;
            }
            catch
            {
                // On failure the out value is an empty string, not null.
                matchResultsXml = "";
                return false;
            }
        }
        #endregion

        #region Nested Classes
        public class DNRegexGroupValue
        {
            public String Name { get; set; }
            public String Value { get; set; }
        }
        public class DNRegexMatchValue
        {
            public DNRegexMatchValue()
            {
                // Groups has no setter, so the list must be created here before groups are added.
                Groups = new List<DNRegexGroupValue>();
            }
            public String Value { get; set; }
            public List<DNRegexGroupValue> Groups { get; }
        }
        #endregion
    }
}
