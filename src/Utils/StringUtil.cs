using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DM2WebLib.Utils
{
    public class StringUtil
    {
        /// <summary>
        /// Returns the text after the first startString and before the next endString. An empty
        /// endString means the rest of the string. Any miss or null gives an empty string, for
        /// example ("a[b]c","[","]") gives "b".
        /// </summary>
        public static string BetweenStrings(string input, string startString, string endString)
        {
            string output = string.Empty;
            if (input != null && startString != null && endString != null)
            {
                int start = input.IndexOf(startString) > -1 ? input.IndexOf(startString) + startString.Length : -1;
                if (start > -1)
                {
                    if (endString == "")
                    {
                        output = input.Substring(start);
                    }
                    else
                    {
                        int end = input.IndexOf(endString, start);
                        if (end > -1)
                        {
                            output = input.Substring(start, end - start);
                        }
                    }
                }
            }

            return output;
        }

        public static bool IsASCII(string value)
        {
            // True when every character encodes to exactly one UTF-8 byte, that is, all characters
            // are ASCII. A null value throws.
            return Encoding.UTF8.GetByteCount(value) == value.Length;
        }

        public static string ToCommaSepValue<T>(IEnumerable<T> things, Func<T, string> toStringMethod)
        {
            return ToCsv(things, toStringMethod, ",");
        }

        public static string ToSemiColonSepValue<T>(IEnumerable<T> things, Func<T, string> toStringMethod)
        {
            return ToCsv(things, toStringMethod, ";");
        }

        /// <summary>
        /// Helper which creates a seperater sep values for any datastructure where elements can be converted to string using toStringMethod
        /// </summary>
        public static string ToCsv<T>(IEnumerable<T> things, Func<T, string> toStringMethod, string seperator)
        {
            var sb = new StringBuilder();
            foreach (var thing in things)
            {
                sb.Append(toStringMethod(thing)).Append(seperator);
            }

            // TrimEnd removes every trailing character found in the separator, not one copy of it,
            // so values that themselves end in separator characters lose them too.
            string output = sb.ToString();
            if (output != null && output.Length > 0)
                output = output.TrimEnd((seperator ?? string.Empty).ToCharArray());
            else
                output = string.Empty;
            return output;
        }

        /// <summary>
        /// Used in synth client id generation.
        /// </summary>
        /// <param name="IDList"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string BuildKeyForIDList(string IDList, char separator)
        {
            // "all", in any case, is kept as "all". Otherwise the ids are sorted numerically, so
            // "3,1,2" and "1,2,3" give the same key "1,2,3".
            string key = null;
            if (string.Equals(IDList, "all", StringComparison.InvariantCultureIgnoreCase))
            {
                key = "all";
            }
            else
            {
                // Every part must parse as an int. Empty parts or a null list throw.
                var ids = IDList.Split(separator).Select(i => int.Parse(i)).ToArray();
                Array.Sort(ids);
                key = ToCommaSepValue(ids, i => i.ToString());
            }
            return key;
        }

        /// <summary>
        /// Used in synth client id generation.
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public static string BuildHashKeyForIDList(List<int> IDs)
        {
            // Sorts the caller's list in place. The result is a 32-character lowercase hex MD5 of
            // the sorted CSV, or empty for a null or empty list.
            string hashKey = string.Empty;
            if (IDs?.Count > 0)
            {
                // sort the IDs
                IDs.Sort();
                // convert to CSV
                hashKey = ToCommaSepValue(IDs, i => i.ToString());
                // convert to MD5 hash such that SynthClient Id returned will be of 32 char max.
                hashKey = GetMD5Hash(hashKey);
            }

            return hashKey;
        }

        public static string GetMD5Hash(String input)
        {
            string hash = string.Empty;
            using (MD5 hasher = MD5.Create())
            {
                hash = BitConverter.ToString(hasher.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
            }

            return hash;
        }

        public static bool IsNotEmpty(string str)
        {
            return !IsEmpty(str);
        }

        public static bool IsEmpty(string str)
        {
            // The Length check already covers the empty string, so the last test adds nothing.
            return str == null || str.Length == 0 || str.Equals(string.Empty);
        }

        /// <summary>
        /// Parses the supplied guid to check if the input was proper. This function assists the guid validation function
        /// used in 3SP and Remote User query formations. The results would indicate whether the supplied guid was proper.
        /// </summary>
        /// <param name="guidString">Guid to be tested for correctness.</param>
        /// <returns>A bool indicating if the supplied key was a proper guid.</returns>
        public static bool IsGuid(string guidString)
        {
            // Any format Guid accepts counts. Null or bad input is caught and gives false.
            bool status = false;
            try
            {
                var guid = new System.Guid(guidString);
                status = true;
            }
            catch
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Copies the raw UTF-16 code units, two bytes per character, with no encoding step. For
        /// example, "ab" gives 4 bytes.
        /// </summary>
        public static byte[] GetBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Backslashes are doubled first, then the value is quoted only if it is not already quoted
        /// and either has a space or has no wildcard. An unquoted word with a wildcard stays bare
        /// so the wildcard still works.
        /// </summary>
        public static void ProcessStringParameterPhrase(ref string fieldValue)
        {
            //DMCoreLib::String::quotePhrase() -- function adds cariage after seperater for each user-entered whitespace
            //handling this in GUI level for now.
            fieldValue = fieldValue.Replace(@"\", @"\\"); //The DM escape special character "\" should be added, before sending the query to DM.

            char[] wildCard_ = { '*', '?' }; /*List of wildcard characters to check before adding double qoutes.*/

            if (!fieldValue.StartsWith("\""))
            {
                if (fieldValue.Contains(" ") || fieldValue.IndexOfAny(wildCard_) < 0)
                {
                    fieldValue = "\"" + fieldValue + "\"";
                }
            }
        }

        /// <summary>
        /// PalletTree keys can have special characters like [.-_ space which throws an exception due to invalid chars while combining pallets XML]
        /// So removing special characters to avoid the Exception based on this link : https://www.w3.org/TR/xml/#charTypes (Search for Any Char)
        /// </summary>
        public static string RemoveSpecialCharacters(string inputString)
        {
            return System.Text.RegularExpressions.Regex.Replace(inputString, "[^a-zA-Z0-9]+", "", System.Text.RegularExpressions.RegexOptions.Compiled);
        }

        /// <summary>
        /// Join implementation on specific not supported in .net framework 4.0 therefore we implemented it in this derived class on string
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sep">SeperatorString</param>
        /// <param name="values">Generic List</param>
        /// <returns>string value</returns>
        public static string JoinValues<T>(string sep, IEnumerable<T> values)
        {
            // A null sequence gives an empty string, not an exception.
            string valueStr = string.Empty;

            if (values != null)
            {
                valueStr = string.Join(sep, values);
            }

            return valueStr;
        }

        /// <summary>
        /// Builds * representation for  password.
        /// </summary>
        /// <param name="inputStr"></param>
        /// <returns></returns>
        public static string GetPasswordRepresentation(string inputStr)
        {
            // The mask has one asterisk per input character; null or empty gives an empty string.
            string outputString = string.Empty;
            if (!string.IsNullOrEmpty(inputStr))
            {
                StringBuilder passwordStr = new StringBuilder();
                for (int i = 0; i < inputStr.Length; i++)
                {
                    passwordStr.Append('*');
                }

                outputString = passwordStr.ToString();
            }

            return outputString;
        }

        /// <summary>
        /// Helper function to replace first occurance of the searchkey with the replaceKey.
        /// </summary>
        /// <param name="inputStr">Input string</param>
        /// <param name="searchKey">The text whose first occurrence need to be replaced</param>
        /// <param name="replaceKey">The text which replaces the searchkey if found</param>
        /// <returns>Replaced string if search key is found. Else the same input string</returns>
        public static string ReplaceFirstOccurance(string inputStr, string searchKey, string replaceKey)
        {
            string replacedKey = inputStr;
            if (!string.IsNullOrWhiteSpace(inputStr) && 
                searchKey != null &&
                replaceKey != null)
            {
                int firstOccurance = inputStr.IndexOf(searchKey);
                if (firstOccurance >= 0)
                {
                    replacedKey = inputStr.Remove(firstOccurance, searchKey.Length).Insert(firstOccurance, replaceKey);
                }
            }

            return replacedKey;
        }
    }
}
