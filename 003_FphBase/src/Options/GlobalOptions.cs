/*
 * Holds the app-wide accidental preference, set to Sharp by the static constructor, and uses it to
 * replace any accidental other than Sharp or Flat given to CheckAndGetAccidental.
 */
using MusicLib.Theory;

namespace FphBase.Options
{
    public static class GlobalOptions
    {
        static GlobalOptions()
        {
             ResolveWith = Accidental.Sharp;
        }

        public static Accidental ResolveWith { get; set; }

        public static Accidental CheckAndGetAccidental(Accidental accidental)
        {
            if (accidental != Accidental.Sharp && accidental != Accidental.Flat)
            {
                return ResolveWith;
            }
            else
            {
                return accidental;
            }
        }
    }
}
