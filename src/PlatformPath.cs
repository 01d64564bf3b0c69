/*
 * Builds Resources paths for platform prefabs by listing the prefabs under fixed subfolders of
 * ConstantVar.ResourcePath_Platform and joining each folder with a prefab name. The difficulty
 * getters return a random prefab from their folder. The start, success and cylinder getters return
 * a fixed entry. GetAllPath gathers every path into one array. Folder listings and single paths
 * are cached in static fields on first use and stay cached until ClearAllPlatformName resets them,
 * after which the next getter lists the folder again.
 */
using System;
using UnityEngine;

public class PlatformPath
{
    /// <summary>
    /// Each value selects the entry at the same index of the zCylinder folder listing, from
    /// height15 at 0 to height18 at 3.
    /// </summary>
    public enum CylinderHeightType
    {
        height15,//0
        height16,//1
        height17,//2
        height18//3
    }

    /// <summary>
    /// Used only by GetCylinderPathNew, which maps each value to a fixed path instead of a folder
    /// listing.
    /// </summary>
    public enum CylinderHeightTypeNew
    {
        height150,
        height175,
        height180,
        height160,
        height170
    }

    /// <summary>
    /// Cached name listings, one per difficulty folder; null means the folder has not been listed
    /// yet.
    /// </summary>
    static string[] easyName;
    static string[] normalName;
    static string[] hardName;
    static string[] veryHardName;
    static string cylinderPath;
    static string firstPlatformPath;
    static string lastPlatformPath;

    private static string[] startName = null;

    /// <summary>
    /// Lists 1begin on the first call, then picks a name at random; integer Random.Range excludes
    /// its upper bound, so indices run from 0 to Length-1, and an empty folder makes index 0 out of
    /// range and throws. The four getters below repeat this pattern with their own folder and
    /// cache.
    /// </summary>
    public static string GetStartPath()
    {
        if (startName == null)
            startName = GetName(ConstantVar.ResourcePath_Platform + "1begin/");
        return ConstantVar.ResourcePath_Platform + "1begin/" + startName[UnityEngine.Random.Range(0, startName.Length)];
    }

    public static string GetEasyPath()
    {
        if (easyName == null)
            easyName = GetName(ConstantVar.ResourcePath_Platform + "2easy/");
        return ConstantVar.ResourcePath_Platform + "2easy/" + easyName[UnityEngine.Random.Range(0, easyName.Length)];
    }

    public static string GetNormalPath()
    {
        if (normalName == null)
            normalName = GetName(ConstantVar.ResourcePath_Platform + "3normal/");
        return ConstantVar.ResourcePath_Platform + "3normal/" + normalName[UnityEngine.Random.Range(0, normalName.Length)];
    }

    public static string GetHardPath()
    {
        if (hardName == null)
            hardName = GetName(ConstantVar.ResourcePath_Platform + "4hard/");
        return ConstantVar.ResourcePath_Platform + "4hard/" + hardName[UnityEngine.Random.Range(0, hardName.Length)];
    }

    public static string GetVeryHardPath()
    {
        if (veryHardName == null)
            veryHardName = GetName(ConstantVar.ResourcePath_Platform + "5veryhard/");
        return ConstantVar.ResourcePath_Platform + "5veryhard/" + veryHardName[UnityEngine.Random.Range(0, veryHardName.Length)];
    }

    /// <summary>
    /// Caches the first zCylinder entry, so later calls skip the folder listing.
    /// </summary>
    public static string GetCylinderPath()
    {
        if (cylinderPath == null)
        {
            cylinderPath = ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[0];
        }
        return cylinderPath;
    }

    /// <summary>
    /// Lists zCylinder again on every call without caching. height18, and any value outside the
    /// enum, falls through to index 3, so those cases need four prefabs in the folder.
    /// </summary>
    public static string GetCylinderPath(CylinderHeightType cylinderHeightType)
    {
        if (cylinderHeightType == CylinderHeightType.height15)
        {
            return ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[0];
        }
        if (cylinderHeightType == CylinderHeightType.height16)
            return ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[1];
        if (cylinderHeightType == CylinderHeightType.height17)
            return ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[2];
        return ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[3];
    }
    /// <summary>
    /// Paths here are constants and are not built from ConstantVar; height180 and any value outside
    /// the enum both reach the final return.
    /// </summary>
    public static string GetCylinderPathNew(CylinderHeightTypeNew type)
    {
        if (type == CylinderHeightTypeNew.height150)
        {
            return "Platforms/FixedHeightCylinders/zhuzi_150";
        }
        if (type == CylinderHeightTypeNew.height175)
        {
            return "Platforms/FixedHeightCylinders/zhuzi_175";
        }
        if (type == CylinderHeightTypeNew.height160)
        {
            return "Platforms/FixedHeightCylinders/zhuzi_160";
        }
        if (type == CylinderHeightTypeNew.height170)
        {
            return "Platforms/FixedHeightCylinders/zhuzi_170";
        }
        return "Platforms/FixedHeightCylinders/zhuzi_180";
    }

    /// <summary>
    /// Caches the first zStart entry; GetLastPlatformPath does the same for zSuccess.
    /// </summary>
    public static string GetFirstPlatformPath()
    {
        if (firstPlatformPath == null)
        {
            firstPlatformPath = ConstantVar.ResourcePath_Platform + "zStart/" + GetName(ConstantVar.ResourcePath_Platform + "zStart/")[0];
        }
        return firstPlatformPath;
    }

    public static string GetLastPlatformPath()
    {
        if (lastPlatformPath == null)
        {
            lastPlatformPath = ConstantVar.ResourcePath_Platform + "zSuccess/" + GetName(ConstantVar.ResourcePath_Platform + "zSuccess/")[0];
        }
        return lastPlatformPath;
    }


    /// <summary>
    /// Returns the names of every GameObject that Resources.LoadAll finds, in the order it returns
    /// them; an empty or missing folder yields an empty array.
    /// </summary>
    static string[] GetName(string path)
    {
        GameObject[] gs = Resources.LoadAll<GameObject>(path);
        string[] names = new string[gs.Length];
        for (int i = 0; i < gs.Length; i++)
        {
            names[i] = gs[i].name;
        }
        return names;
    }

    /// <summary>
    /// Fills the same caches as the single getters, then lays out the start, easy, normal, hard and
    /// very hard paths in that order, followed by the first platform, the last platform and the
    /// cylinders.
    /// </summary>
    public static string[] GetAllPath()
    {
        if (startName == null)
            startName = GetName(ConstantVar.ResourcePath_Platform + "1begin/");
        if (easyName == null)
            easyName = GetName(ConstantVar.ResourcePath_Platform + "2easy/");
        if (normalName == null)
            normalName = GetName(ConstantVar.ResourcePath_Platform + "3normal/");
        if (hardName == null)
            hardName = GetName(ConstantVar.ResourcePath_Platform + "4hard/");
        if (veryHardName == null)
            veryHardName = GetName(ConstantVar.ResourcePath_Platform + "5veryhard/");

        if (firstPlatformPath == null)
            firstPlatformPath = ConstantVar.ResourcePath_Platform + "zStart/" + GetName(ConstantVar.ResourcePath_Platform + "zStart/")[0];
        if (lastPlatformPath == null)
            lastPlatformPath = ConstantVar.ResourcePath_Platform + "zSuccess/" + GetName(ConstantVar.ResourcePath_Platform + "zSuccess/")[0];


        // The six extra slots are for the first platform, the last platform and four cylinders.
        // With 2 start, 3 easy, 4 normal, 1 hard and 1 very hard name, the array has 17 slots:
        // 0–10 hold difficulty paths, 11 the first platform, 12 the last, and 13–16 the cylinders.
        string[] newString = new string[startName.Length + easyName.Length + normalName.Length + hardName.Length + veryHardName.Length + 6];
        for (int i = 0; i < startName.Length; i++)
        {
            newString[i] = ConstantVar.ResourcePath_Platform + "1begin/" + startName[i];
        }
        for (int i = 0; i < easyName.Length; i++)
        {
            newString[startName.Length + i] = ConstantVar.ResourcePath_Platform + "2easy/" + easyName[i];
        }
        for (int i = 0; i < normalName.Length; i++)
        {
            newString[easyName.Length + startName.Length + i] = ConstantVar.ResourcePath_Platform + "3normal/" + normalName[i];
        }
        for (int i = 0; i < hardName.Length; i++)
        {
            newString[normalName.Length + easyName.Length + startName.Length + i] = ConstantVar.ResourcePath_Platform + "4hard/" + hardName[i];
        }
        for (int i = 0; i < veryHardName.Length; i++)
        {
            newString[hardName.Length + normalName.Length + easyName.Length + startName.Length + i] = ConstantVar.ResourcePath_Platform + "5veryhard/" + veryHardName[i];
        }
        // Each offset is the sum of the lengths of the listings written before it, so reordering
        // the loops means changing these sums too.
        newString[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length] = firstPlatformPath;
        newString[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length + 1] = lastPlatformPath;
        newString[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length + 2] = ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[0];
        // With exactly one cylinder, the last three slots stay empty and a shorter copy is
        // returned; in the example above that is indices 0–13.
        if (GetName(ConstantVar.ResourcePath_Platform + "zCylinder/").Length == 1)
        {
            string[] newS = new string[newString.Length - 3];
            for (int i = 0; i < newS.Length; i++)
            {
                newS[i] = newString[i];
            }
            return newS;
        }
        // Reads cylinder entries 1 to 3, so this path expects four cylinder prefabs.
        newString[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length + 3] = ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[1];
        newString[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length + 4] = ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[2];
        newString[hardName.Length + normalName.Length + easyName.Length + startName.Length + veryHardName.Length + 5] = ConstantVar.ResourcePath_Platform + "zCylinder/" + GetName(ConstantVar.ResourcePath_Platform + "zCylinder/")[3];
        return newString;
    }

    /// <summary>
    /// Only these cached fields reset; the height-typed cylinder getters keep no cache.
    /// </summary>
    public static void ClearAllPlatformName()
    {
        startName = null;
        easyName = null;
        normalName = null;
        hardName = null;
        veryHardName = null;
        cylinderPath = null;
        firstPlatformPath = null;
        lastPlatformPath = null;
    }

}
