using System.Collections.Generic;

// The modes of a battle (arena, dojo challenge), matched by their type name. PvE and spar battles have none (null).
public static class ModeHelper
{
    public static bool HasMode(List<ModeBaseObj> modes, ModeType modeType)
    {
        return GetMode(modes, modeType) != null;
    }

    public static float GetModeFactor(List<ModeBaseObj> modes, ModeType modeType)
    {
        ModeBaseObj mode = GetMode(modes, modeType);
        // A missing mode gives a factor of 0.
        return mode != null ? mode.factor : 0f;
    }

    private static ModeBaseObj GetMode(List<ModeBaseObj> modes, ModeType modeType)
    {
        if (modes != null)
        {
            foreach (ModeBaseObj mode in modes)
            {
                // Matches the enum's name against the string type exactly, case included; the
                // first match wins.
                if (modeType.ToString().Equals(mode.type))
                    return mode;
            }
        }
        return null;
    }
}
