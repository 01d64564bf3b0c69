/*
 * Puts the player in one of two groups and answers feature questions from that group. A group
 * stored in PlayerPrefs wins; otherwise Platform.GetIsTypeA picks it. Each query runs InitABType
 * first if it has not run yet, so callers need no setup order.
 */
using UnityEngine;

public class ABTest : MonoBehaviour {

  private const string ABTest_CurrType = "ABTest_CurrType";

  private static bool isInit = false;
  private static ABType abType = ABType.Type_A;

  private enum ABType {
    Type_A,
    Type_B
  }

  public static void InitABType () {
    if (PlayerPrefs.HasKey (ABTest_CurrType)) {
      // The stored int is cast to the enum, so 0 gives Type_A and 1 gives Type_B.
      abType = (ABType)(PlayerPrefs.GetInt (ABTest_CurrType));
    } else {
      abType = Platform.GetIsTypeA () ? ABType.Type_A : ABType.Type_B;
    }
    isInit = true;
  }

  public static bool IsEndlessEnable () {
    if (!isInit) {
      InitABType ();
    }
    // This loads the group but returns false in both groups.
    return false;
  }

  public static bool IsReadNewStoryData () {
    if (!isInit) {
      InitABType ();
    }
    return abType == ABType.Type_B;
  }

  public static bool IsUseNewStoryLogic () {
    if (!isInit) {
      InitABType ();
    }
    return abType == ABType.Type_B;
  }

  public static bool IsUseNewPlatformPath () {
    if (!isInit) {
      InitABType ();
    }
    return abType == ABType.Type_B;
  }

  public static string GetCurrABTypeStr () {
    if (!isInit) {
      InitABType ();
    }
    return abType == ABType.Type_A? "A" : "B";
  }

}
