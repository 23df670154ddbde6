// Stand-in for the CRIWARE audio middleware: CriAtom, the category volume table (kept, not applied to any sound).
using System.Collections.Generic;

public static class CriAtom
{
    static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    public static void SetCategoryVolume(string name, float volume)
    {
        categoryVolumes[name] = volume;
    }

    public static float GetCategoryVolume(string name)
    {
        float volume;
        return categoryVolumes.TryGetValue(name, out volume) ? volume : 1.0f;
    }
}
