/// <summary>
/// Lists the four TypeMagazine kinds: Plane, Tower, Rocket and SkillBonus.
/// </summary>
public enum TypeMagazine
{
    Plane, Tower, Rocket, SkillBonus
}
