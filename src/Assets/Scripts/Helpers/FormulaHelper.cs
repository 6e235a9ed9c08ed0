// Battle formulas.
public static class FormulaHelper
{
    // Life steal draws on both powers: it deals and heals the mean of the damage and the heal power.
    public static float GetStealHealthPower(int damagePower, int healPower)
    {
        // 2f keeps the fraction: 5 and 6 give 5.5.
        return (damagePower + healPower) / 2f;
    }
}
