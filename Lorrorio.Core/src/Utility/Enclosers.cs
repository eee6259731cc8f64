namespace Lorrorio.Core.Utility
{
    /// <summary>
    /// Holds a one-character left and right encloser. It can wrap a value, test it for one balanced
    /// wrapping, and unwrap it.
    /// </summary>
    public class Enclosers
    {
        /// <summary>
        /// A single character always gives Right equal to Left.
        /// </summary>
        public Enclosers(char encloser) : this(encloser.ToString()) {}
        /// <summary>
        /// Left and Right start as "" and never null, because Regex.Escape throws on null.
        /// </summary>
        public Enclosers() => Clear();

        private void Clear()
        {
            Left = "";
            Right = "";
        }

        /// <summary>
        /// CONSTRUCTOR assumes that generally the left and right enclosers are the same.
        /// Use an empty string or an empty argument to specify enclosers that are blank.
        /// </summary>
        /// <param name="leftAndRight">
        /// leftAndRight uses the left encloser from leftAndRight[0] and the right encloser
        /// from leftAndRight[1]. If leftAndRight is empty, then no enclosers are used.
        /// If leftAndRight has Length 1, then right = left.
        /// </param>
        /// <example>
        ///  "" = no enclosers
        ///  "(" = left (, right (
        ///  ")" = left ), right )
        ///  "()" = left (, right )
        /// </example>
        public Enclosers(string leftAndRight)
        {
            // A null or empty argument leaves both enclosers as "".
            if (HandleEmptyEnclosers(leftAndRight))
                return;

            Left = leftAndRight.Substring(0, 1);

            switch (leftAndRight.Length)
            {
                case 1:
                    Right = Left;
                    break;
                case 2:
                    Right = leftAndRight.Substring(1, 1);
                    break;
                default:
                    // Left has already been set before this throws.
                    throw new System.ArgumentOutOfRangeException(nameof(leftAndRight), "The " + nameof(leftAndRight) + " enclosers argument must have Length 2 or less.");
            }
        }

        /// <summary>
        /// Only Left is tested, since every constructor sets Left and Right together.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(Left);

        private string mLeft;
        /// <summary>
        /// Assigns RegEx escaped equivalent to LeftRgx.
        /// </summary>
        public string Left
        {
            get => mLeft;
            set
            {
                mLeft = value;
                // Keeps LeftRgx in step with Left, so the escaped form is always ready for
                // building patterns.
                LeftRgx = System.Text.RegularExpressions.Regex.Escape(value);
            }
        }

        private string mRight;
        /// <summary>
        /// Assigns RegEx escaped equivalent to RightRgx.
        /// </summary>
        public string Right
        {
            get => mRight;
            set
            {
                mRight = value;
                // Keeps RightRgx in step with Right.
                RightRgx = System.Text.RegularExpressions.Regex.Escape(value);
            }
        }
        public string LeftRgx { get; private set; }

        public string RightRgx { get; private set; }

        private bool HandleEmptyEnclosers(string leftAndRight)
        {
            if (!string.IsNullOrEmpty(leftAndRight))
                return false;

            Clear();
            return true;
        }

        /// <summary>
        /// Convert.ToString turns a null object into an empty string, which is never enclosed.
        /// </summary>
        public virtual bool IsEnclosed(object value) => zzIsEnclosed(System.Convert.ToString(value), this);
        public virtual bool IsEnclosed(string value) => zzIsEnclosed(value, this);

        /// <param name="value">The string on which to perform the exactly one enclosers check</param>
        /// <param name="enclosers">The enclosers on the given string to check for</param>
        /// <returns>True if given string is only enclosed by the given enclosers, otherwise false</returns>
        private static bool zzIsEnclosed(string value, Enclosers enclosers)
        {
            // NOTE this rejects unbalanced embedded enclosers
            if (string.IsNullOrWhiteSpace(value))
                return false; // cannot be empty
            
            // A lone character cannot serve as both ends, even when Left equals Right.
            if (value.Length < 2)
                return false; // each encloser is presumed length 1, so this is treated as not enclosed

            // An empty Enclosers has Left "", which never equals a one-character substring. Such
            // an instance therefore never reports a value as enclosed.
            var leftOne = value.Substring(0, 1);
            if (leftOne != enclosers.Left)
                return false;

            var rightOne = value.Substring(value.Length - 1);
            if (rightOne != enclosers.Right)
                return false;

            // Strips one character from each end and checks only the inside. With "()", "(a(b)c)"
            // gives "a(b)c", which is balanced, so it counts as enclosed. "(a)(b)" gives "a)(b",
            // whose ")" has no "(" before it, so that value is not enclosed.
            return zzHasBalancedEnclosers(value.Substring(1, value.Length - 2), enclosers);
        }

        /// <summary>
        /// Checks whether expression contains ONLY balanced, matched enclosers.
        /// Should only be called AFTER left and right enclosers at each end of expression are checked, because we assume them here.
        /// </summary>
        private static bool zzHasBalancedEnclosers(string expression, Enclosers enclosers) => 
            zzHasBalancedEnclosers(expression, enclosers, out int unmatchedEncloserPosition);

        private static bool zzHasBalancedEnclosers(string expression, Enclosers enclosers, out int unmatchedEncloserPosition)
        {
            unmatchedEncloserPosition = zzFindUnmatchedEncloser(expression, enclosers.Left, enclosers.Right);
            if (unmatchedEncloserPosition != 0)
                return false;

            // Scans the reversed text with the roles swapped, so each Right must be matched when
            // read from the other end as well.
            unmatchedEncloserPosition = zzFindUnmatchedEncloser(zzReverse(expression), enclosers.Right, enclosers.Left);
            if (unmatchedEncloserPosition != 0)
            {
                unmatchedEncloserPosition = expression.Length - unmatchedEncloserPosition + 1;
                return false;
            }

            return true;
        }

        private static string zzReverse(string expression)
        {
            char[] charArray = expression.ToCharArray();
            System.Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <param name="expression">Must be a functionally valid expression where a Right encloser MUST exist after a Left encloser</param>
        /// <param name="left">The Left encloser to check for</param>
        /// <param name="right">The Right encloser which is expected to exist after Left encloser</param>
        /// <returns>The 1-based position of the first <paramref name="right"/> encloser without a preceding <paramref name="left"/> encloser, the expression length if a <paramref name="left"/> encloser is left unmatched, otherwise 0 (0 means balanced enclosers)</returns>
        private static int zzFindUnmatchedEncloser(string expression, string left, string right)
        {
            var leftAwaitingMatch = 0;
            int c;
            var length = expression.Length;
            for (c = 0; c < length; c++)
            {
                // When Left equals Right, as with quotes, this branch always wins and the count
                // never goes down. Any encloser character inside a value then leaves it unmatched,
                // so a value such as "a"b" (with outer quotes) is never reported as enclosed.
                if (expression.Substring(c, 1) == left)
                    leftAwaitingMatch++;
                else if (expression.Substring(c, 1) == right)
                {
                    if (leftAwaitingMatch < 1)
                        return c + 1;
                    else
                        leftAwaitingMatch--;
                }
            }
            // When lefts are still open, c has reached the length. For example, "((a)" returns 4.
            return (leftAwaitingMatch == 0 ? 0 : c);
        }

        /// <summary>
        /// Leaves an already enclosed value alone, otherwise surrounds it with Left and Right.
        /// </summary>
        /// <param name="value">The string block to enclose</param>
        /// <returns>The enclosed value</returns>
        public virtual string Enclose(object value)
        {
            var str = System.Convert.ToString(value);
            // An already enclosed value comes back unchanged, so "(a)" stays "(a)", while "(a)(b)"
            // becomes "((a)(b))". IsEnclosed is virtual, so overrides change this decision too.
            if (IsEnclosed(str))
                return str;

            return Left + str + Right;
        }

        /// <summary>
        /// Removes a single set of enclosers, or if value is not enclosed, returns value as is.
        /// </summary>
        /// <param name="value">The string block from which to remove enclosers</param>
        /// <returns>The unenclosed value if value was enclosed by balanced enclosers, otherwise value</returns>
        public string UnEnclose(object value)
        {
            var str = System.Convert.ToString(value);
            // Removes exactly one layer: "((a))" becomes "(a)".
            if (IsEnclosed(str))
                return str.Substring(1, str.Length - 2);

            return str;
        }

        /// <summary>
        /// Surround each strList member (so a strList like one, two, three,four,five) with the given enclosers, yielding ,<paramref name="leftAndRightEnclosers"/>one<paramref name="leftAndRightEnclosers"/>,<paramref name="leftAndRightEnclosers"/>two<paramref name="leftAndRightEnclosers"/> (etc.). Note that with the special characters includes the delimiter and leftAndRightEnclosers -- but NOT escapeCharacter
        /// </summary>
        /// <param name="strList">Comma-delimited string list wherein each member will otherwise be treated in the same way as any delimited list member (except that the results will be enclosed)</param>
        /// <param name="delimiter">Member delimiter</param>
        /// <param name="leftAndRightEnclosers">Applied to each strList member</param>
        /// <param name="escapeCharacter">If any character is TO BE ESCAPED and in special characters, it is NOT enclosed</param>
        /// <returns>The delimited string of newly enclosed members; if no members, then null</returns>
        public static string EncloseStrListMembers(string strList, string delimiter = ",", string leftAndRightEnclosers = "\"\"", string escapeCharacter = "\"")
        {
            System.Collections.Generic.List<string> members = null;
            return EncloseStrListMembers(strList, out members, delimiter, leftAndRightEnclosers, escapeCharacter);
        }

        /// <summary>
        /// Surround each strList member (so a strList like one, two, three,four,five) with the given enclosers, yielding ,<paramref name="leftAndRightEnclosers"/>one<paramref name="leftAndRightEnclosers"/>,<paramref name="leftAndRightEnclosers"/>two<paramref name="leftAndRightEnclosers"/> (etc.). Note that with the special characters includes the delimiter and leftAndRightEnclosers -- but NOT escapeCharacter
        /// </summary>
        /// <param name="strList">Comma-delimited string list wherein each member will otherwise be treated in the same way as any delimited list member (except that the results will be enclosed)</param>
        /// <param name="delimiter">Member delimiter</param>
        /// <param name="leftAndRightEnclosers">Applied to each strList member</param>
        /// <param name="escapeCharacter">If any character is TO BE ESCAPED and in special characters, it is NOT enclosed</param>
        /// <returns>The delimited string of newly enclosed members; if no members, then null</returns>
        public static string EncloseStrListMembers(string strList, out System.Collections.Generic.List<string> members, string delimiter = ",", string leftAndRightEnclosers = "\"\"", string escapeCharacter = "\"")
        {
            StrList2UnenclosedCollection(strList, delimiter, leftAndRightEnclosers, escapeCharacter, out members);
            var result = string.Empty;
            for (var i = 0; i < members.Count; i++)
            {
                result += delimiter + (leftAndRightEnclosers.Length > 0 ? Str.Enclose(members[i], leftAndRightEnclosers) : members[i]);
            }
            // Every member is prefixed with the delimiter, and the first character is dropped.
            // With members a and b this builds ",A,B" from the enclosed forms A and B. No members
            // gives null, not an empty string.
            return result.Length > 0 ? result.Substring(1) : null;
        }

        /// <summary>
        /// Breaks up a strList, according to the specified delimiter, into members where unenclosed
        ///   delimiters separate members and enclosers are removed; escaped special characters are kept
        ///   together with their escapeCharacter.
        /// </summary>
        /// <param name="escapeCharacter">If any character is TO BE ESCAPED and in special characters, it is NOT enclosed</param>
        /// <example>
        ///  ggg""gg,"fff,eee"
        ///  strs can be multiline (so can enclosed block)
        /// </example>
        private static void StrList2UnenclosedCollection(string strList, string delimiter, string leftAndRightEnclosers, string escapeCharacter, out System.Collections.Generic.List<string> members)
        {
            // There are different behaviors for different conditions:
            // members are delimited by unenclosed appearances of the delimiter
            // within members, the escapeCharacter is kept together with a following special character

            members = new System.Collections.Generic.List<string>();
            // With delimiter ",", enclosers "\"\"" and escape "\"", the text ggg""gg,"fff,eee"
            // yields the members ggg""gg and fff,eee. The doubled quote is read as an escape, so
            // it does not toggle the enclosed state.
            bool insideLeftRightEnclosers = false;

            var charIndex = 0;
            var charLength = 0;
            var character = string.Empty;
            var nextChar = string.Empty;
            var specialChars = string.Empty;
            var leftEncloser = string.Empty;
            var rightEncloser = string.Empty;
            var member = string.Empty;

            // Any exception is logged with the parse state and not rethrown. members keeps
            // whatever was added before the failure.
            try
            {
                specialChars = delimiter + leftAndRightEnclosers + escapeCharacter;
                if (leftAndRightEnclosers.Length > 0)
                {
                    // The first and last characters are taken. A one-character argument gives the
                    // same left and right encloser.
                    leftEncloser = leftAndRightEnclosers.Substring(0, 1);
                    rightEncloser = leftAndRightEnclosers.Substring(leftAndRightEnclosers.Length - 1);
                }

                // Primes the look-ahead. Each pass handles the character at charIndex - 1 while
                // nextChar holds the one after it.
                nextChar = strList.Substring(0, 1);

                for (charIndex = 1, charLength = strList.Length; charIndex <= charLength; charIndex++)
                {
                    character = nextChar;

                    // peek ahead to next (nextChar = "\0" when no future)
                    nextChar = (strList + "\0").Substring(charIndex, 1);

                    // handle members that contain embedded delimiters & enclosers; handle escapeCharacters
                    // An escape that is also the encloser escapes only a doubled escape inside a
                    // block, and opens a block at the start of a member.
                    if (character == escapeCharacter && specialChars.Contains(nextChar)
                        && !(insideLeftRightEnclosers && character == rightEncloser && nextChar != escapeCharacter)
                        && !(!insideLeftRightEnclosers && character == leftEncloser && member.Length == 0))
                    {
                        // The escape test runs before the encloser state is checked. An escaped
                        // delimiter or encloser therefore never ends a member or a quoted block.
                        // The escape and the escaped character both go into member, and the index
                        // skips past the escaped one.
                        charIndex += 1;
                        member = member + escapeCharacter + nextChar; // it is important to keep the escape characters at this point
                        nextChar = (strList + "\0").Substring(charIndex, 1);
                    }
                    else if (insideLeftRightEnclosers)
                    { // inside enclosers
                        if (character == rightEncloser)
                            insideLeftRightEnclosers = false;
                        else
                            member += character;
                    }
                    else if (character == leftEncloser)
                        insideLeftRightEnclosers = true;
                    else if (character == delimiter)
                    { // new member
                        // Adjacent delimiters add an empty member: "a,,b" gives a, "", b.
                        members.Add(member);
                        member = string.Empty;
                    }
                    else
                        member += character;
                }

                // A trailing empty member is dropped: "a,b," gives only a and b.
                if (!string.IsNullOrEmpty(member))
                    members.Add(member);
            }
            catch (System.Exception ex)
            {
                Log.Exception(ex, nameof(escapeCharacter), escapeCharacter, nameof(leftAndRightEnclosers), leftAndRightEnclosers, nameof(delimiter), delimiter, "insideEnclosers", insideLeftRightEnclosers, nameof(charIndex), charIndex, nameof(charLength), charLength, nameof(character), character, nameof(nextChar), nextChar, nameof(specialChars), specialChars, nameof(leftEncloser), leftEncloser, nameof(rightEncloser), rightEncloser, nameof(member), member, nameof(strList), strList);
            }
        }
    }
}
