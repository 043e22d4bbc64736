using System.Text.RegularExpressions;

namespace DM2WebLib.Utils
{
    /// <summary>
    /// Cleans free-text FQL so that wildcards and parentheses the search engine would reject do not
    /// break the query.
    /// </summary>
    public static class FQL
    {
        /// <summary>
        /// Callback method to replace character matches in RegEx search.
        /// </summary>
        /// <param name="charMatch">A match for Regex search that indicates the matched character</param>
        /// <returns> returns a valid string for match </returns>
        private static string CharacterEscaper(Match charMatch)
        {
            return @"\" + charMatch.ToString();
        }

        /// <summary>
        /// Callback method to replace wild card characters which are not used correctly in RegEx search.
        /// It replaces the invalid wildcard characters to empty string.
        /// </summary>
        /// <param name="wildCardMatch">A Regex match indicating an incorrect use of wildcard character</param>
        /// <returns> returns an empty string </returns>
        private static string WildCardValidator(Match wildCardMatch)
        {
            // Replaces a whole regex match with only the wildcard it contains. "*" wins over "?",
            // and the non-word characters in the match are dropped.
            string capturedWildChar = wildCardMatch.ToString();
            string wildCard = string.Empty;
            if (capturedWildChar.Contains("*"))
            {
                wildCard = "*";
            }
            else if (capturedWildChar.Contains("?"))
            {
                wildCard = "?";
            }
            return wildCard;
        }

        // FilterInvalidFQLString: This function checks for common mistakes in FQL Syntax and escapes few of the special 
        // characters, and invalid wildcards are removed from the string. It is optimized to find specific, commonly happening
        // issues related to FQL syntax.Other issues need to be revisited depending on the personal experience and can be accommodated 
        // in the function accordingly.
        //
        //Following 4 tables outline the matches found for various special terms in FQL, and its behavior implemented.:
        // 1) Commented FQL -- This is where Wild cards might appear near special characters which do not combine directly to give valid results.
        //      SearchString                   ; Match  ; Result
        //    (LastModified=2007/10/22)) Ha?   ;   1    ; Doesnt return false results.
        // 
        // 2) Find Invalid Wildcards (where characters are not preceded by a ) or ", or ( or space)
        //      Fql Search String               ; Match  ; Result
        //    search=20?13/Contract1Edit.docx   ;    1   ; Doesnt return false results.
        //    search=*.docx, txt, doc,          ;    4   ; All docx, txt and doc files are returned irrespective the wildcards.
        // 3) Beginning of the string sometimes has wildcards before certain special characters -- Mainly while parsing from CADC API
        //     (*(search=*.docx, txt, doc,)    ;    1   ; Returns Documents with one of the extentions successfully.
        //     "*(.csv OR .txt) AND *ST*G*     ;    1   ; Pulklet search returns results.
        // 4) Find unescaped parantheses.
        //     Fql Search String               ; Match  ; Result
        //    CreatedOn:"2019/09/10 09:66:69"  ;    2   ; Invalid Date string means no results, future issues can be more specific.
        //    MonitorHistoryDates have special characters --special characters need to be escaped
        //    Environment*                    ;    1   ; Returns all environment items.

        public static string FilterInvalidFQLString(string inputFQLstring)
        {
            if (string.IsNullOrEmpty(inputFQLstring))
            {
                return string.Empty;
            }

            /* 
            1). Commented FQL -- This is where Wild cards might appear near special characters which do not combine directly to give valid results.
            (LastModified=2007/10/22)) Ha?
             char: (\W) && (\s+):[*?] 
            * */
            string CommentedRegEx = @"([^\w\s(])+[*?]";

            /* 
             2). Find Invalid Wildcards (where characters are not preceded by a ) or ", or ( or space)
             s*(d*s*s*g*g*r*,docx,xls*s*)
            * */
            string InvalidWildcards = @"[*?]([^\w\s)""])+";

            //3) Beginning of the string sometimes has wildcards before certain special characters.
            string SpcChar_Regex = @"^[*?]";

            //4) Find unescaped parantheses.
            string UnescapedChars = @"[)(]";

            // The order matters: wildcard cleanup runs before the parentheses are escaped, or the
            // added backslashes would themselves match as non-word characters and be removed.
            string updatedString = Regex.Replace(inputFQLstring, CommentedRegEx, new MatchEvaluator(WildCardValidator));
            updatedString = Regex.Replace(updatedString, InvalidWildcards, new MatchEvaluator(WildCardValidator));
            // Removes only a single leading wildcard left at the very start of the string.
            updatedString = Regex.Replace(updatedString, SpcChar_Regex, "");
            // Every parenthesis gets a backslash, so grouping parentheses are escaped as well.
            updatedString = Regex.Replace(updatedString, UnescapedChars, new MatchEvaluator(CharacterEscaper));

            return updatedString;
        }

        /// <summary>
        /// If query contains FQL filter an RegEx search is performed to remove commonly occuring errors for the filter, they are as following.
        /// 1.The function escapes commonly occuring special characters such as ) and (.
        /// and returns a string restructured for the issues detected, 
        /// else it returns the inputstring as it is on input.
        /// </summary>
        /// <param name="inputFQLstring">FQL query input by the user</param>
        /// <returns> string formatted query</returns>
        public static string FilterInvalidFQLFilterString(string inputFQLstring)
        {
            if (string.IsNullOrEmpty(inputFQLstring))
            {
                return string.Empty;
            }

            //4) Find unescaped parantheses.
            string UnescapedChars = @"[)(]";

            string updatedString = Regex.Replace(inputFQLstring, UnescapedChars, new MatchEvaluator(CharacterEscaper));

            return updatedString;
        }
    }
}
