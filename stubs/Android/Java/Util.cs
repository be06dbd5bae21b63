// Stand-in for Mono.Android (Java.IO, Java.Util, Java.Util.Regex): only the members WELVIZO calls.
using System;

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        /// <summary>
        /// Imitates java.io.File, Calendar and java.util.regex over System.IO and .NET Regex.
        /// </summary>
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public override string ToString() => Path;
    }
}

namespace Java.Util
{
    public partial class Calendar : Java.Lang.Object
    {
    }
}

namespace Java.Util.Regex
{
    [Flags]
    public enum RegexOptions
    {
        UnixLines = 1,
        Caseinsensitive = 2,
        Comments = 4,
        Multiline = 8,
        Literal = 16,
        Dotall = 32,
        UnicodeCase = 64,
        CanonEq = 128,
        UnicodeCharacterClass = 256
    }

    public sealed partial class Pattern : Java.Lang.Object
    {
        private readonly System.Text.RegularExpressions.Regex regex;

        private Pattern(string pattern, RegexOptions flags)
        {
            var options = System.Text.RegularExpressions.RegexOptions.None;
            if (flags.HasFlag(RegexOptions.Caseinsensitive))
            {
                options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
            }
            if (flags.HasFlag(RegexOptions.Multiline))
            {
                options |= System.Text.RegularExpressions.RegexOptions.Multiline;
            }
            if (flags.HasFlag(RegexOptions.Dotall))
            {
                options |= System.Text.RegularExpressions.RegexOptions.Singleline;
            }
            // Java's POSIX classes that .NET lacks.
            pattern = pattern.Replace("\\p{Alnum}", "a-zA-Z0-9").Replace("\\p{Alpha}", "a-zA-Z").Replace("\\p{Digit}", "0-9");
            regex = new System.Text.RegularExpressions.Regex(pattern, options);
        }

        public static Pattern Compile(string regex) => new Pattern(regex, 0);

        public static Pattern Compile(string regex, RegexOptions flags) => new Pattern(regex, flags);

        public Matcher Matcher(string input) => new Matcher(regex, input ?? string.Empty);
    }

    public sealed partial class Matcher : Java.Lang.Object
    {
        private readonly System.Text.RegularExpressions.Regex regex;
        private readonly string input;

        internal Matcher(System.Text.RegularExpressions.Regex regex, string input)
        {
            this.regex = regex;
            this.input = input;
        }

        public bool Matches() => new System.Text.RegularExpressions.Regex("^(?:" + regex + ")$", regex.Options).IsMatch(input);

        /// <summary>
        /// Stateless here: every call tests the whole input and gives the same answer. Java's find
        /// moves on to the next match on each call.
        /// </summary>
        public bool Find() => regex.IsMatch(input);
    }
}
