/// <summary>The dynasties (epochs) a hero belongs to, in history's order; the recruit event draws from one.</summary>
public enum epochStatus
{
    hun_da,
    chun_qiu,
    qin_han,
    san_guo,
    sui_tang,
    song_yuan,
    ming_ching,
}
