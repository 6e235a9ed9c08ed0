// The skill a part uses, as kept in a team's skill code: its first or second evolution's skill, or its morph scroll's (Axie.SetSkill).
public enum SkillIndex : int
{
    First = 1,
    Second = 2,
    Morph = 4
}
