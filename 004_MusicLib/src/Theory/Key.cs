/*
 * Keys are listed from seven flats to seven sharps, with each relative major and minor pair side
 * by side, so the values 0 to 29 follow the key signature.
 */
namespace MusicLib.Theory;

public enum Key
{
    CbMaj,
    AbMin,
    EbMin,
    GbMaj,
    BbMin,
    DbMaj,
    FMin,
    AbMaj,
    CMin,
    EbMaj,
    GMin,
    BbMaj,
    DMin,
    FMaj,
    AMin,
    CMaj,
    GMaj,
    EMin,
    DMaj,
    BMin,
    AMaj,
    FsMin,
    EMaj,
    CsMin,
    BMaj,
    GsMin,
    FsMaj,
    DsMin,
    CsMaj,
    AsMin,
}
