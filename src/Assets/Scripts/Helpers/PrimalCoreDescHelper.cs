// Texts of a primal core's effects. Damage, Shield, Heal, StealHealth and BreakShield factors are shares of the
// axie's power (shown as percents); the gem effects (Destroy/Gain/Steal Moon, Star, Sun, Random) count gems.
public static class PrimalCoreDescHelper
{
    public static string GetPrimalCoreDesc(PrimalEffectType primalEffectType)
    {
        return SkillDescHelper.SplitWords(primalEffectType.ToString());
    }

    public static string GetPrimalEffectFactorFormat(PrimalEffectType primalEffectType)
    {
        // Relies on Damage to BreakShield being declared in a row; an effect declared between them
        // prints as a percent.
        bool isShare = primalEffectType >= PrimalEffectType.Damage && primalEffectType <= PrimalEffectType.BreakShield;
        return isShare ? "{0:0%}" : "{0:0}";
    }
}
