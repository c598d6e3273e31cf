/*
 * Supplies named, static access to a fixed table of spelled notes from A0 up to C8, each built
 * from a Pitch letter, an octave number and an Accidental. A private dictionary maps short string
 * keys to Note values, and it is filled once, before any member of the class is first used. Every
 * public property is a one-line getter that looks up its own key in that dictionary, so the
 * property names and the key strings must stay identical. No code here adds, removes or replaces
 * entries after initialization, so repeated reads of one property return what was stored under the
 * same key.
 */
namespace MusicLib.Theory;

/// <summary>
/// Being static, the class has no instances, and its only state is the one dictionary below. The
/// runtime runs the field initializer before the first member access, so reading any single
/// property, such as Notes.C4, builds all entries at once. If that build throws, the exception
/// comes out of that first access wrapped in a TypeInitializationException, and every property of
/// the class fails after that, not only the one that was read.
/// </summary>
public static class Notes {
    /// <summary>
    /// Each getter indexes the dictionary on every read instead of keeping the Note in its own
    /// field, so the getter and the table cannot drift apart while the key strings match. What
    /// counts is the string inside the brackets, not the property name. A key with no entry still
    /// compiles and only fails when the property is read, with KeyNotFoundException from the
    /// indexer. The getters can sit above the field they read because each lookup happens at access
    /// time, after the type initializer has filled the dictionary.
    /// </summary>
    public static Note A0 => notes["A0"];
    /// <summary>
    /// Octave 0 begins at A natural: the table has no Abb0 or Ab0 entry and no property for them.
    /// The lowest spellings start here at A0 and rise by suffix: As0 is Sharp and Ax0 is
    /// DoubleSharp.
    /// </summary>
    public static Note As0 => notes["As0"];
    public static Note Ax0 => notes["Ax0"];
    public static Note Bbb0 => notes["Bbb0"];
    public static Note Bb0 => notes["Bb0"];
    /// <summary>
    /// B is the first letter in the table with all five spellings. Keys map to accidentals by
    /// suffix: bb gives DoubleFlat, b gives Flat, no suffix gives Natural, s gives Sharp and x
    /// gives DoubleSharp. For example, Bb0 is stored as Pitch.B, octave 0, Accidental.Flat.
    /// </summary>
    public static Note B0 => notes["B0"];
    /// <summary>
    /// Bs0 and Bx0 keep octave 0, both in the key and in the stored value, even though the next
    /// entries in the initializer start octave 1 at C. The octave stored is the written one taken
    /// from the key's digit. So Bs0 and C1 are separate entries with different letter and octave
    /// fields, and this table itself draws no link between such spellings.
    /// </summary>
    public static Note Bs0 => notes["Bs0"];
    public static Note Bx0 => notes["Bx0"];
    /// <summary>
    /// Properties list octave 1 as A, B, then C through G. The dictionary instead stores C1 through
    /// G1 first and then A1 and B1, all with octave 1. Order in either list has no effect, because
    /// lookups go only by key, so the Abb1 getter finds its entry wherever it sits in the
    /// initializer. What matters is that the key's digit and the constructor's octave argument
    /// agree.
    /// </summary>
    public static Note Abb1 => notes["Abb1"];
    public static Note Ab1 => notes["Ab1"];
    public static Note A1 => notes["A1"];
    public static Note As1 => notes["As1"];
    public static Note Ax1 => notes["Ax1"];
    public static Note Bbb1 => notes["Bbb1"];
    public static Note Bb1 => notes["Bb1"];
    public static Note B1 => notes["B1"];
    public static Note Bs1 => notes["Bs1"];
    public static Note Bx1 => notes["Bx1"];
    /// <summary>
    /// In the dictionary, C starts each octave number from 1 to 8. The entry after Bx0 is Cbb1, the
    /// entry after Bx1 is Cbb2, and so on. When adding a spelling, take its octave from this rule.
    /// A new C through G key uses the number of the C group it belongs to. A new A or B key uses
    /// the number of the C group before it, as A1 and B1 follow G1.
    /// </summary>
    public static Note Cbb1 => notes["Cbb1"];
    public static Note Cb1 => notes["Cb1"];
    public static Note C1 => notes["C1"];
    public static Note Cs1 => notes["Cs1"];
    public static Note Cx1 => notes["Cx1"];
    public static Note Dbb1 => notes["Dbb1"];
    public static Note Db1 => notes["Db1"];
    public static Note D1 => notes["D1"];
    public static Note Ds1 => notes["Ds1"];
    public static Note Dx1 => notes["Dx1"];
    public static Note Ebb1 => notes["Ebb1"];
    public static Note Eb1 => notes["Eb1"];
    public static Note E1 => notes["E1"];
    public static Note Es1 => notes["Es1"];
    public static Note Ex1 => notes["Ex1"];
    public static Note Fbb1 => notes["Fbb1"];
    public static Note Fb1 => notes["Fb1"];
    public static Note F1 => notes["F1"];
    public static Note Fs1 => notes["Fs1"];
    public static Note Fx1 => notes["Fx1"];
    public static Note Gbb1 => notes["Gbb1"];
    public static Note Gb1 => notes["Gb1"];
    public static Note G1 => notes["G1"];
    public static Note Gs1 => notes["Gs1"];
    public static Note Gx1 => notes["Gx1"];
    /// <summary>
    /// Octave 2 repeats the same 35-entry layout as octave 1: seven letters, each with the five
    /// suffixes from bb through x. Only the digit in the key and the octave argument change from
    /// one octave to the next.
    /// </summary>
    public static Note Abb2 => notes["Abb2"];
    public static Note Ab2 => notes["Ab2"];
    public static Note A2 => notes["A2"];
    public static Note As2 => notes["As2"];
    public static Note Ax2 => notes["Ax2"];
    public static Note Bbb2 => notes["Bbb2"];
    public static Note Bb2 => notes["Bb2"];
    public static Note B2 => notes["B2"];
    public static Note Bs2 => notes["Bs2"];
    public static Note Bx2 => notes["Bx2"];
    public static Note Cbb2 => notes["Cbb2"];
    public static Note Cb2 => notes["Cb2"];
    public static Note C2 => notes["C2"];
    public static Note Cs2 => notes["Cs2"];
    public static Note Cx2 => notes["Cx2"];
    public static Note Dbb2 => notes["Dbb2"];
    public static Note Db2 => notes["Db2"];
    public static Note D2 => notes["D2"];
    public static Note Ds2 => notes["Ds2"];
    public static Note Dx2 => notes["Dx2"];
    public static Note Ebb2 => notes["Ebb2"];
    public static Note Eb2 => notes["Eb2"];
    public static Note E2 => notes["E2"];
    public static Note Es2 => notes["Es2"];
    public static Note Ex2 => notes["Ex2"];
    public static Note Fbb2 => notes["Fbb2"];
    public static Note Fb2 => notes["Fb2"];
    public static Note F2 => notes["F2"];
    public static Note Fs2 => notes["Fs2"];
    public static Note Fx2 => notes["Fx2"];
    public static Note Gbb2 => notes["Gbb2"];
    public static Note Gb2 => notes["Gb2"];
    public static Note G2 => notes["G2"];
    public static Note Gs2 => notes["Gs2"];
    public static Note Gx2 => notes["Gx2"];
    public static Note Abb3 => notes["Abb3"];
    public static Note Ab3 => notes["Ab3"];
    public static Note A3 => notes["A3"];
    public static Note As3 => notes["As3"];
    public static Note Ax3 => notes["Ax3"];
    public static Note Bbb3 => notes["Bbb3"];
    public static Note Bb3 => notes["Bb3"];
    public static Note B3 => notes["B3"];
    public static Note Bs3 => notes["Bs3"];
    public static Note Bx3 => notes["Bx3"];
    public static Note Cbb3 => notes["Cbb3"];
    public static Note Cb3 => notes["Cb3"];
    public static Note C3 => notes["C3"];
    public static Note Cs3 => notes["Cs3"];
    public static Note Cx3 => notes["Cx3"];
    public static Note Dbb3 => notes["Dbb3"];
    public static Note Db3 => notes["Db3"];
    public static Note D3 => notes["D3"];
    public static Note Ds3 => notes["Ds3"];
    public static Note Dx3 => notes["Dx3"];
    public static Note Ebb3 => notes["Ebb3"];
    public static Note Eb3 => notes["Eb3"];
    public static Note E3 => notes["E3"];
    public static Note Es3 => notes["Es3"];
    public static Note Ex3 => notes["Ex3"];
    public static Note Fbb3 => notes["Fbb3"];
    public static Note Fb3 => notes["Fb3"];
    public static Note F3 => notes["F3"];
    public static Note Fs3 => notes["Fs3"];
    public static Note Fx3 => notes["Fx3"];
    public static Note Gbb3 => notes["Gbb3"];
    public static Note Gb3 => notes["Gb3"];
    public static Note G3 => notes["G3"];
    public static Note Gs3 => notes["Gs3"];
    public static Note Gx3 => notes["Gx3"];
    public static Note Abb4 => notes["Abb4"];
    public static Note Ab4 => notes["Ab4"];
    /// <summary>
    /// A4 is built like every other natural here: Pitch.A, octave 4, Accidental.Natural. The table
    /// stores no frequency, MIDI number or semitone count. Any such value has to be derived by
    /// other code from these three constructor arguments.
    /// </summary>
    public static Note A4 => notes["A4"];
    public static Note As4 => notes["As4"];
    public static Note Ax4 => notes["Ax4"];
    public static Note Bbb4 => notes["Bbb4"];
    public static Note Bb4 => notes["Bb4"];
    public static Note B4 => notes["B4"];
    public static Note Bs4 => notes["Bs4"];
    public static Note Bx4 => notes["Bx4"];
    public static Note Cbb4 => notes["Cbb4"];
    public static Note Cb4 => notes["Cb4"];
    public static Note C4 => notes["C4"];
    /// <summary>
    /// Cs4 shows how a key is decoded: C from the first character gives Pitch.C, the s suffix gives
    /// Accidental.Sharp, and the trailing 4 gives octave 4. Cx4 differs only in taking DoubleSharp
    /// from x. The initializer never parses the key text. The letter, accidental and octave come
    /// only from the explicit arguments, so copy this pattern when adding an entry.
    /// </summary>
    public static Note Cs4 => notes["Cs4"];
    public static Note Cx4 => notes["Cx4"];
    public static Note Dbb4 => notes["Dbb4"];
    public static Note Db4 => notes["Db4"];
    public static Note D4 => notes["D4"];
    public static Note Ds4 => notes["Ds4"];
    public static Note Dx4 => notes["Dx4"];
    public static Note Ebb4 => notes["Ebb4"];
    public static Note Eb4 => notes["Eb4"];
    public static Note E4 => notes["E4"];
    public static Note Es4 => notes["Es4"];
    public static Note Ex4 => notes["Ex4"];
    public static Note Fbb4 => notes["Fbb4"];
    public static Note Fb4 => notes["Fb4"];
    public static Note F4 => notes["F4"];
    public static Note Fs4 => notes["Fs4"];
    public static Note Fx4 => notes["Fx4"];
    public static Note Gbb4 => notes["Gbb4"];
    public static Note Gb4 => notes["Gb4"];
    public static Note G4 => notes["G4"];
    public static Note Gs4 => notes["Gs4"];
    public static Note Gx4 => notes["Gx4"];
    public static Note Abb5 => notes["Abb5"];
    public static Note Ab5 => notes["Ab5"];
    public static Note A5 => notes["A5"];
    public static Note As5 => notes["As5"];
    public static Note Ax5 => notes["Ax5"];
    public static Note Bbb5 => notes["Bbb5"];
    public static Note Bb5 => notes["Bb5"];
    public static Note B5 => notes["B5"];
    public static Note Bs5 => notes["Bs5"];
    public static Note Bx5 => notes["Bx5"];
    public static Note Cbb5 => notes["Cbb5"];
    public static Note Cb5 => notes["Cb5"];
    public static Note C5 => notes["C5"];
    public static Note Cs5 => notes["Cs5"];
    public static Note Cx5 => notes["Cx5"];
    public static Note Dbb5 => notes["Dbb5"];
    public static Note Db5 => notes["Db5"];
    public static Note D5 => notes["D5"];
    public static Note Ds5 => notes["Ds5"];
    public static Note Dx5 => notes["Dx5"];
    public static Note Ebb5 => notes["Ebb5"];
    public static Note Eb5 => notes["Eb5"];
    public static Note E5 => notes["E5"];
    public static Note Es5 => notes["Es5"];
    public static Note Ex5 => notes["Ex5"];
    public static Note Fbb5 => notes["Fbb5"];
    public static Note Fb5 => notes["Fb5"];
    public static Note F5 => notes["F5"];
    public static Note Fs5 => notes["Fs5"];
    public static Note Fx5 => notes["Fx5"];
    public static Note Gbb5 => notes["Gbb5"];
    public static Note Gb5 => notes["Gb5"];
    /// <summary>
    /// G5 and its neighbours end the C-to-G run of octave 5. The next entries, Abb5 through Bx5,
    /// still carry octave 5, and the number only moves to 6 at Cbb6. The same rollover at C applies
    /// up to octave 7.
    /// </summary>
    public static Note G5 => notes["G5"];
    public static Note Gs5 => notes["Gs5"];
    public static Note Gx5 => notes["Gx5"];
    public static Note Abb6 => notes["Abb6"];
    public static Note Ab6 => notes["Ab6"];
    public static Note A6 => notes["A6"];
    public static Note As6 => notes["As6"];
    public static Note Ax6 => notes["Ax6"];
    public static Note Bbb6 => notes["Bbb6"];
    public static Note Bb6 => notes["Bb6"];
    public static Note B6 => notes["B6"];
    public static Note Bs6 => notes["Bs6"];
    public static Note Bx6 => notes["Bx6"];
    public static Note Cbb6 => notes["Cbb6"];
    public static Note Cb6 => notes["Cb6"];
    public static Note C6 => notes["C6"];
    public static Note Cs6 => notes["Cs6"];
    public static Note Cx6 => notes["Cx6"];
    public static Note Dbb6 => notes["Dbb6"];
    public static Note Db6 => notes["Db6"];
    public static Note D6 => notes["D6"];
    public static Note Ds6 => notes["Ds6"];
    public static Note Dx6 => notes["Dx6"];
    public static Note Ebb6 => notes["Ebb6"];
    public static Note Eb6 => notes["Eb6"];
    public static Note E6 => notes["E6"];
    public static Note Es6 => notes["Es6"];
    public static Note Ex6 => notes["Ex6"];
    public static Note Fbb6 => notes["Fbb6"];
    public static Note Fb6 => notes["Fb6"];
    public static Note F6 => notes["F6"];
    public static Note Fs6 => notes["Fs6"];
    public static Note Fx6 => notes["Fx6"];
    public static Note Gbb6 => notes["Gbb6"];
    public static Note Gb6 => notes["Gb6"];
    public static Note G6 => notes["G6"];
    public static Note Gs6 => notes["Gs6"];
    public static Note Gx6 => notes["Gx6"];
    public static Note Abb7 => notes["Abb7"];
    public static Note Ab7 => notes["Ab7"];
    public static Note A7 => notes["A7"];
    public static Note As7 => notes["As7"];
    public static Note Ax7 => notes["Ax7"];
    public static Note Bbb7 => notes["Bbb7"];
    public static Note Bb7 => notes["Bb7"];
    public static Note B7 => notes["B7"];
    public static Note Bs7 => notes["Bs7"];
    public static Note Bx7 => notes["Bx7"];
    public static Note Cbb7 => notes["Cbb7"];
    public static Note Cb7 => notes["Cb7"];
    public static Note C7 => notes["C7"];
    public static Note Cs7 => notes["Cs7"];
    public static Note Cx7 => notes["Cx7"];
    public static Note Dbb7 => notes["Dbb7"];
    public static Note Db7 => notes["Db7"];
    public static Note D7 => notes["D7"];
    public static Note Ds7 => notes["Ds7"];
    public static Note Dx7 => notes["Dx7"];
    public static Note Ebb7 => notes["Ebb7"];
    public static Note Eb7 => notes["Eb7"];
    public static Note E7 => notes["E7"];
    public static Note Es7 => notes["Es7"];
    public static Note Ex7 => notes["Ex7"];
    public static Note Fbb7 => notes["Fbb7"];
    public static Note Fb7 => notes["Fb7"];
    public static Note F7 => notes["F7"];
    public static Note Fs7 => notes["Fs7"];
    public static Note Fx7 => notes["Fx7"];
    public static Note Gbb7 => notes["Gbb7"];
    public static Note Gb7 => notes["Gb7"];
    public static Note G7 => notes["G7"];
    public static Note Gs7 => notes["Gs7"];
    /// <summary>
    /// Adding a note takes two matching edits: a brace pair in the initializer and a getter here
    /// with the same string. Adding a key that already exists in the initializer makes
    /// Dictionary.Add throw ArgumentException while the class initializes. That breaks every
    /// property of the class, not just the new one.
    /// </summary>
    public static Note Gx7 => notes["Gx7"];
    /// <summary>
    /// Octave 8 has only three entries, Cbb8, Cb8 and C8, with no sharps, so C8 is the highest key
    /// in the table. The dictionary is private, so callers outside the class can only get the 256
    /// notes named by these getters. A name such as Cs8 has no entry and no getter.
    /// </summary>
    public static Note Cbb8 => notes["Cbb8"];
    public static Note Cb8 => notes["Cb8"];
    public static Note C8 => notes["C8"];

    /// <summary>
    /// Keys are matched with the default comparer for strings, which is exact and case-sensitive. A
    /// lookup of "c4" would not find "C4", though only the getters above look keys up. The readonly
    /// modifier fixes the field's reference, not the dictionary's contents, and no code in this
    /// class writes to the dictionary after the initializer. The initializer calls Add once for
    /// each brace pair in order, from A0 through C8. The comments inside it mark each
    /// letter-and-octave group of up to five spellings.
    /// </summary>
    private static readonly Dictionary<string, Note> notes = new() {
			// A0
			{ "A0", new(Pitch.A, 0, Accidental.Natural) },
			{ "As0", new(Pitch.A, 0, Accidental.Sharp) },
			{ "Ax0", new(Pitch.A, 0, Accidental.DoubleSharp) },
			// B0
			{ "Bbb0", new(Pitch.B, 0, Accidental.DoubleFlat) },
			{ "Bb0", new(Pitch.B, 0, Accidental.Flat) },
			{ "B0", new(Pitch.B, 0, Accidental.Natural) },
			{ "Bs0", new(Pitch.B, 0, Accidental.Sharp) },
			{ "Bx0", new(Pitch.B, 0, Accidental.DoubleSharp) },
			// C1
			{ "Cbb1", new(Pitch.C, 1, Accidental.DoubleFlat) },
			{ "Cb1", new(Pitch.C, 1, Accidental.Flat) },
			{ "C1", new(Pitch.C, 1, Accidental.Natural) },
			{ "Cs1", new(Pitch.C, 1, Accidental.Sharp) },
			{ "Cx1", new(Pitch.C, 1, Accidental.DoubleSharp) },
			// D1
			{ "Dbb1", new(Pitch.D, 1, Accidental.DoubleFlat) },
			{ "Db1", new(Pitch.D, 1, Accidental.Flat) },
			{ "D1", new(Pitch.D, 1, Accidental.Natural) },
			{ "Ds1", new(Pitch.D, 1, Accidental.Sharp) },
			{ "Dx1", new(Pitch.D, 1, Accidental.DoubleSharp) },
			// E1
			{ "Ebb1", new(Pitch.E, 1, Accidental.DoubleFlat) },
			{ "Eb1", new(Pitch.E, 1, Accidental.Flat) },
			{ "E1", new(Pitch.E, 1, Accidental.Natural) },
			{ "Es1", new(Pitch.E, 1, Accidental.Sharp) },
			{ "Ex1", new(Pitch.E, 1, Accidental.DoubleSharp) },
			// F1
			{ "Fbb1", new(Pitch.F, 1, Accidental.DoubleFlat) },
			{ "Fb1", new(Pitch.F, 1, Accidental.Flat) },
			{ "F1", new(Pitch.F, 1, Accidental.Natural) },
			{ "Fs1", new(Pitch.F, 1, Accidental.Sharp) },
			{ "Fx1", new(Pitch.F, 1, Accidental.DoubleSharp) },
			// G1
			{ "Gbb1", new(Pitch.G, 1, Accidental.DoubleFlat) },
			{ "Gb1", new(Pitch.G, 1, Accidental.Flat) },
			{ "G1", new(Pitch.G, 1, Accidental.Natural) },
			{ "Gs1", new(Pitch.G, 1, Accidental.Sharp) },
			{ "Gx1", new(Pitch.G, 1, Accidental.DoubleSharp) },
			// A1
			{ "Abb1", new(Pitch.A, 1, Accidental.DoubleFlat) },
			{ "Ab1", new(Pitch.A, 1, Accidental.Flat) },
			{ "A1", new(Pitch.A, 1, Accidental.Natural) },
			{ "As1", new(Pitch.A, 1, Accidental.Sharp) },
			{ "Ax1", new(Pitch.A, 1, Accidental.DoubleSharp) },
			// B1
			{ "Bbb1", new(Pitch.B, 1, Accidental.DoubleFlat) },
			{ "Bb1", new(Pitch.B, 1, Accidental.Flat) },
			{ "B1", new(Pitch.B, 1, Accidental.Natural) },
			{ "Bs1", new(Pitch.B, 1, Accidental.Sharp) },
			{ "Bx1", new(Pitch.B, 1, Accidental.DoubleSharp) },
			// C2
			{ "Cbb2", new(Pitch.C, 2, Accidental.DoubleFlat) },
			{ "Cb2", new(Pitch.C, 2, Accidental.Flat) },
			{ "C2", new(Pitch.C, 2, Accidental.Natural) },
			{ "Cs2", new(Pitch.C, 2, Accidental.Sharp) },
			{ "Cx2", new(Pitch.C, 2, Accidental.DoubleSharp) },
			// D2
			{ "Dbb2", new(Pitch.D, 2, Accidental.DoubleFlat) },
			{ "Db2", new(Pitch.D, 2, Accidental.Flat) },
			{ "D2", new(Pitch.D, 2, Accidental.Natural) },
			{ "Ds2", new(Pitch.D, 2, Accidental.Sharp) },
			{ "Dx2", new(Pitch.D, 2, Accidental.DoubleSharp) },
			// E2
			{ "Ebb2", new(Pitch.E, 2, Accidental.DoubleFlat) },
			{ "Eb2", new(Pitch.E, 2, Accidental.Flat) },
			{ "E2", new(Pitch.E, 2, Accidental.Natural) },
			{ "Es2", new(Pitch.E, 2, Accidental.Sharp) },
			{ "Ex2", new(Pitch.E, 2, Accidental.DoubleSharp) },
			// F2
			{ "Fbb2", new(Pitch.F, 2, Accidental.DoubleFlat) },
			{ "Fb2", new(Pitch.F, 2, Accidental.Flat) },
			{ "F2", new(Pitch.F, 2, Accidental.Natural) },
			{ "Fs2", new(Pitch.F, 2, Accidental.Sharp) },
			{ "Fx2", new(Pitch.F, 2, Accidental.DoubleSharp) },
			// G2
			{ "Gbb2", new(Pitch.G, 2, Accidental.DoubleFlat) },
			{ "Gb2", new(Pitch.G, 2, Accidental.Flat) },
			{ "G2", new(Pitch.G, 2, Accidental.Natural) },
			{ "Gs2", new(Pitch.G, 2, Accidental.Sharp) },
			{ "Gx2", new(Pitch.G, 2, Accidental.DoubleSharp) },
			// A2
			{ "Abb2", new(Pitch.A, 2, Accidental.DoubleFlat) },
			{ "Ab2", new(Pitch.A, 2, Accidental.Flat) },
			{ "A2", new(Pitch.A, 2, Accidental.Natural) },
			{ "As2", new(Pitch.A, 2, Accidental.Sharp) },
			{ "Ax2", new(Pitch.A, 2, Accidental.DoubleSharp) },
			// B2
			{ "Bbb2", new(Pitch.B, 2, Accidental.DoubleFlat) },
			{ "Bb2", new(Pitch.B, 2, Accidental.Flat) },
			{ "B2", new(Pitch.B, 2, Accidental.Natural) },
			{ "Bs2", new(Pitch.B, 2, Accidental.Sharp) },
			{ "Bx2", new(Pitch.B, 2, Accidental.DoubleSharp) },
			// C3
			{ "Cbb3", new(Pitch.C, 3, Accidental.DoubleFlat) },
			{ "Cb3", new(Pitch.C, 3, Accidental.Flat) },
			{ "C3", new(Pitch.C, 3, Accidental.Natural) },
			{ "Cs3", new(Pitch.C, 3, Accidental.Sharp) },
			{ "Cx3", new(Pitch.C, 3, Accidental.DoubleSharp) },
			// D3
			{ "Dbb3", new(Pitch.D, 3, Accidental.DoubleFlat) },
			{ "Db3", new(Pitch.D, 3, Accidental.Flat) },
			{ "D3", new(Pitch.D, 3, Accidental.Natural) },
			{ "Ds3", new(Pitch.D, 3, Accidental.Sharp) },
			{ "Dx3", new(Pitch.D, 3, Accidental.DoubleSharp) },
			// E3
			{ "Ebb3", new(Pitch.E, 3, Accidental.DoubleFlat) },
			{ "Eb3", new(Pitch.E, 3, Accidental.Flat) },
			{ "E3", new(Pitch.E, 3, Accidental.Natural) },
			{ "Es3", new(Pitch.E, 3, Accidental.Sharp) },
			{ "Ex3", new(Pitch.E, 3, Accidental.DoubleSharp) },
			// F3
			{ "Fbb3", new(Pitch.F, 3, Accidental.DoubleFlat) },
			{ "Fb3", new(Pitch.F, 3, Accidental.Flat) },
			{ "F3", new(Pitch.F, 3, Accidental.Natural) },
			{ "Fs3", new(Pitch.F, 3, Accidental.Sharp) },
			{ "Fx3", new(Pitch.F, 3, Accidental.DoubleSharp) },
			// G3
			{ "Gbb3", new(Pitch.G, 3, Accidental.DoubleFlat) },
			{ "Gb3", new(Pitch.G, 3, Accidental.Flat) },
			{ "G3", new(Pitch.G, 3, Accidental.Natural) },
			{ "Gs3", new(Pitch.G, 3, Accidental.Sharp) },
			{ "Gx3", new(Pitch.G, 3, Accidental.DoubleSharp) },
			// A3
			{ "Abb3", new(Pitch.A, 3, Accidental.DoubleFlat) },
			{ "Ab3", new(Pitch.A, 3, Accidental.Flat) },
			{ "A3", new(Pitch.A, 3, Accidental.Natural) },
			{ "As3", new(Pitch.A, 3, Accidental.Sharp) },
			{ "Ax3", new(Pitch.A, 3, Accidental.DoubleSharp) },
			// B3
			{ "Bbb3", new(Pitch.B, 3, Accidental.DoubleFlat) },
			{ "Bb3", new(Pitch.B, 3, Accidental.Flat) },
			{ "B3", new(Pitch.B, 3, Accidental.Natural) },
			{ "Bs3", new(Pitch.B, 3, Accidental.Sharp) },
			{ "Bx3", new(Pitch.B, 3, Accidental.DoubleSharp) },
			// C4
			{ "Cbb4", new(Pitch.C, 4, Accidental.DoubleFlat) },
			{ "Cb4", new(Pitch.C, 4, Accidental.Flat) },
			{ "C4", new(Pitch.C, 4, Accidental.Natural) },
			{ "Cs4", new(Pitch.C, 4, Accidental.Sharp) },
			{ "Cx4", new(Pitch.C, 4, Accidental.DoubleSharp) },
			// D4
			{ "Dbb4", new(Pitch.D, 4, Accidental.DoubleFlat) },
			{ "Db4", new(Pitch.D, 4, Accidental.Flat) },
			{ "D4", new(Pitch.D, 4, Accidental.Natural) },
			{ "Ds4", new(Pitch.D, 4, Accidental.Sharp) },
			{ "Dx4", new(Pitch.D, 4, Accidental.DoubleSharp) },
			// E4
			{ "Ebb4", new(Pitch.E, 4, Accidental.DoubleFlat) },
			{ "Eb4", new(Pitch.E, 4, Accidental.Flat) },
			{ "E4", new(Pitch.E, 4, Accidental.Natural) },
			{ "Es4", new(Pitch.E, 4, Accidental.Sharp) },
			{ "Ex4", new(Pitch.E, 4, Accidental.DoubleSharp) },
			// F4
			{ "Fbb4", new(Pitch.F, 4, Accidental.DoubleFlat) },
			{ "Fb4", new(Pitch.F, 4, Accidental.Flat) },
			{ "F4", new(Pitch.F, 4, Accidental.Natural) },
			{ "Fs4", new(Pitch.F, 4, Accidental.Sharp) },
			{ "Fx4", new(Pitch.F, 4, Accidental.DoubleSharp) },
			// G4
			{ "Gbb4", new(Pitch.G, 4, Accidental.DoubleFlat) },
			{ "Gb4", new(Pitch.G, 4, Accidental.Flat) },
			{ "G4", new(Pitch.G, 4, Accidental.Natural) },
			{ "Gs4", new(Pitch.G, 4, Accidental.Sharp) },
			{ "Gx4", new(Pitch.G, 4, Accidental.DoubleSharp) },
			// A4
			{ "Abb4", new(Pitch.A, 4, Accidental.DoubleFlat) },
			{ "Ab4", new(Pitch.A, 4, Accidental.Flat) },
			{ "A4", new(Pitch.A, 4, Accidental.Natural) },
			{ "As4", new(Pitch.A, 4, Accidental.Sharp) },
			{ "Ax4", new(Pitch.A, 4, Accidental.DoubleSharp) },
			// B4
			{ "Bbb4", new(Pitch.B, 4, Accidental.DoubleFlat) },
			{ "Bb4", new(Pitch.B, 4, Accidental.Flat) },
			{ "B4", new(Pitch.B, 4, Accidental.Natural) },
			{ "Bs4", new(Pitch.B, 4, Accidental.Sharp) },
			{ "Bx4", new(Pitch.B, 4, Accidental.DoubleSharp) },
			// C5
			{ "Cbb5", new(Pitch.C, 5, Accidental.DoubleFlat) },
			{ "Cb5", new(Pitch.C, 5, Accidental.Flat) },
			{ "C5", new(Pitch.C, 5, Accidental.Natural) },
			{ "Cs5", new(Pitch.C, 5, Accidental.Sharp) },
			{ "Cx5", new(Pitch.C, 5, Accidental.DoubleSharp) },
			// D5
			{ "Dbb5", new(Pitch.D, 5, Accidental.DoubleFlat) },
			{ "Db5", new(Pitch.D, 5, Accidental.Flat) },
			{ "D5", new(Pitch.D, 5, Accidental.Natural) },
			{ "Ds5", new(Pitch.D, 5, Accidental.Sharp) },
			{ "Dx5", new(Pitch.D, 5, Accidental.DoubleSharp) },
			// E5
			{ "Ebb5", new(Pitch.E, 5, Accidental.DoubleFlat) },
			{ "Eb5", new(Pitch.E, 5, Accidental.Flat) },
			{ "E5", new(Pitch.E, 5, Accidental.Natural) },
			{ "Es5", new(Pitch.E, 5, Accidental.Sharp) },
			{ "Ex5", new(Pitch.E, 5, Accidental.DoubleSharp) },
			// F5
			{ "Fbb5", new(Pitch.F, 5, Accidental.DoubleFlat) },
			{ "Fb5", new(Pitch.F, 5, Accidental.Flat) },
			{ "F5", new(Pitch.F, 5, Accidental.Natural) },
			{ "Fs5", new(Pitch.F, 5, Accidental.Sharp) },
			{ "Fx5", new(Pitch.F, 5, Accidental.DoubleSharp) },
			// G5
			{ "Gbb5", new(Pitch.G, 5, Accidental.DoubleFlat) },
			{ "Gb5", new(Pitch.G, 5, Accidental.Flat) },
			{ "G5", new(Pitch.G, 5, Accidental.Natural) },
			{ "Gs5", new(Pitch.G, 5, Accidental.Sharp) },
			{ "Gx5", new(Pitch.G, 5, Accidental.DoubleSharp) },
			// A5
			{ "Abb5", new(Pitch.A, 5, Accidental.DoubleFlat) },
			{ "Ab5", new(Pitch.A, 5, Accidental.Flat) },
			{ "A5", new(Pitch.A, 5, Accidental.Natural) },
			{ "As5", new(Pitch.A, 5, Accidental.Sharp) },
			{ "Ax5", new(Pitch.A, 5, Accidental.DoubleSharp) },
			// B5
			{ "Bbb5", new(Pitch.B, 5, Accidental.DoubleFlat) },
			{ "Bb5", new(Pitch.B, 5, Accidental.Flat) },
			{ "B5", new(Pitch.B, 5, Accidental.Natural) },
			{ "Bs5", new(Pitch.B, 5, Accidental.Sharp) },
			{ "Bx5", new(Pitch.B, 5, Accidental.DoubleSharp) },
			// C6
			{ "Cbb6", new(Pitch.C, 6, Accidental.DoubleFlat) },
			{ "Cb6", new(Pitch.C, 6, Accidental.Flat) },
			{ "C6", new(Pitch.C, 6, Accidental.Natural) },
			{ "Cs6", new(Pitch.C, 6, Accidental.Sharp) },
			{ "Cx6", new(Pitch.C, 6, Accidental.DoubleSharp) },
			// D6
			{ "Dbb6", new(Pitch.D, 6, Accidental.DoubleFlat) },
			{ "Db6", new(Pitch.D, 6, Accidental.Flat) },
			{ "D6", new(Pitch.D, 6, Accidental.Natural) },
			{ "Ds6", new(Pitch.D, 6, Accidental.Sharp) },
			{ "Dx6", new(Pitch.D, 6, Accidental.DoubleSharp) },
			// E6
			{ "Ebb6", new(Pitch.E, 6, Accidental.DoubleFlat) },
			{ "Eb6", new(Pitch.E, 6, Accidental.Flat) },
			{ "E6", new(Pitch.E, 6, Accidental.Natural) },
			{ "Es6", new(Pitch.E, 6, Accidental.Sharp) },
			{ "Ex6", new(Pitch.E, 6, Accidental.DoubleSharp) },
			// F6
			{ "Fbb6", new(Pitch.F, 6, Accidental.DoubleFlat) },
			{ "Fb6", new(Pitch.F, 6, Accidental.Flat) },
			{ "F6", new(Pitch.F, 6, Accidental.Natural) },
			{ "Fs6", new(Pitch.F, 6, Accidental.Sharp) },
			{ "Fx6", new(Pitch.F, 6, Accidental.DoubleSharp) },
			// G6
			{ "Gbb6", new(Pitch.G, 6, Accidental.DoubleFlat) },
			{ "Gb6", new(Pitch.G, 6, Accidental.Flat) },
			{ "G6", new(Pitch.G, 6, Accidental.Natural) },
			{ "Gs6", new(Pitch.G, 6, Accidental.Sharp) },
			{ "Gx6", new(Pitch.G, 6, Accidental.DoubleSharp) },
			// A6
			{ "Abb6", new(Pitch.A, 6, Accidental.DoubleFlat) },
			{ "Ab6", new(Pitch.A, 6, Accidental.Flat) },
			{ "A6", new(Pitch.A, 6, Accidental.Natural) },
			{ "As6", new(Pitch.A, 6, Accidental.Sharp) },
			{ "Ax6", new(Pitch.A, 6, Accidental.DoubleSharp) },
			// B6
			{ "Bbb6", new(Pitch.B, 6, Accidental.DoubleFlat) },
			{ "Bb6", new(Pitch.B, 6, Accidental.Flat) },
			{ "B6", new(Pitch.B, 6, Accidental.Natural) },
			{ "Bs6", new(Pitch.B, 6, Accidental.Sharp) },
			{ "Bx6", new(Pitch.B, 6, Accidental.DoubleSharp) },
			// C7
			{ "Cbb7", new(Pitch.C, 7, Accidental.DoubleFlat) },
			{ "Cb7", new(Pitch.C, 7, Accidental.Flat) },
			{ "C7", new(Pitch.C, 7, Accidental.Natural) },
			{ "Cs7", new(Pitch.C, 7, Accidental.Sharp) },
			{ "Cx7", new(Pitch.C, 7, Accidental.DoubleSharp) },
			// D7
			{ "Dbb7", new(Pitch.D, 7, Accidental.DoubleFlat) },
			{ "Db7", new(Pitch.D, 7, Accidental.Flat) },
			{ "D7", new(Pitch.D, 7, Accidental.Natural) },
			{ "Ds7", new(Pitch.D, 7, Accidental.Sharp) },
			{ "Dx7", new(Pitch.D, 7, Accidental.DoubleSharp) },
			// E7
			{ "Ebb7", new(Pitch.E, 7, Accidental.DoubleFlat) },
			{ "Eb7", new(Pitch.E, 7, Accidental.Flat) },
			{ "E7", new(Pitch.E, 7, Accidental.Natural) },
			{ "Es7", new(Pitch.E, 7, Accidental.Sharp) },
			{ "Ex7", new(Pitch.E, 7, Accidental.DoubleSharp) },
			// F7
			{ "Fbb7", new(Pitch.F, 7, Accidental.DoubleFlat) },
			{ "Fb7", new(Pitch.F, 7, Accidental.Flat) },
			{ "F7", new(Pitch.F, 7, Accidental.Natural) },
			{ "Fs7", new(Pitch.F, 7, Accidental.Sharp) },
			{ "Fx7", new(Pitch.F, 7, Accidental.DoubleSharp) },
			// G7
			{ "Gbb7", new(Pitch.G, 7, Accidental.DoubleFlat) },
			{ "Gb7", new(Pitch.G, 7, Accidental.Flat) },
			{ "G7", new(Pitch.G, 7, Accidental.Natural) },
			{ "Gs7", new(Pitch.G, 7, Accidental.Sharp) },
			{ "Gx7", new(Pitch.G, 7, Accidental.DoubleSharp) },
			// A7
			{ "Abb7", new(Pitch.A, 7, Accidental.DoubleFlat) },
			{ "Ab7", new(Pitch.A, 7, Accidental.Flat) },
			{ "A7", new(Pitch.A, 7, Accidental.Natural) },
			{ "As7", new(Pitch.A, 7, Accidental.Sharp) },
			{ "Ax7", new(Pitch.A, 7, Accidental.DoubleSharp) },
			// B7
			{ "Bbb7", new(Pitch.B, 7, Accidental.DoubleFlat) },
			{ "Bb7", new(Pitch.B, 7, Accidental.Flat) },
			{ "B7", new(Pitch.B, 7, Accidental.Natural) },
			{ "Bs7", new(Pitch.B, 7, Accidental.Sharp) },
			{ "Bx7", new(Pitch.B, 7, Accidental.DoubleSharp) },
			// C8
			{ "Cbb8", new(Pitch.C, 8, Accidental.DoubleFlat) },
			{ "Cb8", new(Pitch.C, 8, Accidental.Flat) },
			{ "C8", new(Pitch.C, 8, Accidental.Natural) },
    };
}
