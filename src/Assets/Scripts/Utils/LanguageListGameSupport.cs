/// <summary>
/// Language codes the game supports; some carry region or script suffixes after underscores.
/// </summary>
public enum LanguageListGameSupport
{
    ru, en, ar, fo, vi, id, es, es_MX, zh_CHT, zh_CHS, ko, ms, de, pl, pt_BR, pt, th, tr, uk, fr, hi, sv, ja, fa
}
