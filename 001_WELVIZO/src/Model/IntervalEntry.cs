/*
 * Pairs a display label with an interval length in seconds. ToString returns the label, so
 * converting an entry to a string yields the text rather than the number.
 */
namespace WELVIZO.Model
{
    public class IntervalEntry
    {
        public IntervalEntry(string intervalHumanReadableText, int intervalInSeconds)
        {
            IntervalHumanReadableText = intervalHumanReadableText;
            IntervalInSeconds = intervalInSeconds;
        }

        public string IntervalHumanReadableText { get; set; }

        public int IntervalInSeconds { get; set; }

        public override string ToString() => IntervalHumanReadableText;
    }
}
