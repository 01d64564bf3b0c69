/*
 * Applies one theme chosen by index. ThemeData holds a theme's resource paths, scene objects and
 * feature flags. ThemeManager's Awake copies the selected entry's paths into ConstantVar and sets
 * the cylinder height and background texture. It then turns the theme's scene objects on and
 * others off, and caches the flags behind read-only properties. The numeric value of themeType is
 * used directly as an index into tenmeData, so the array order has to match the enum.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity store and edit the tenmeData entries on the ThemeManager component.
/// </summary>
[System.Serializable]
public class ThemeData
{
	public ThemeType themeType;
	
	public string platformsPath;
	public string breakEffectPath;
	public string superBreakEffectPath;
	public string dropEffectPath;
	public string deadEffectPath;
	public string platformEffectPath;
	public string shockEffectPath;
	
	public GameObject light;
	public Texture bg;
	public GameObject ball;
	public GameObject trail;
	public GameObject lightPoint;
	
	/** 公开:圆柱的高度 */
	public float cylinderHeight;
	
	// 平台效果
	public bool isShowPlatformEffect;
	
	// 平台粒子特效
	public bool isShowProcessEffect;
	
	// 平台打碎效果
	public bool isShowBreakEffect;
	
	// 平台旋转效果
	public bool isCylinderRotate;
	
	// 平台摔下效果
	public bool isExitCylinder;
	
	/** 公开：碎块掉落导致掉出屏幕外粒子 */
	public bool isShowDropEffect;
	
	/** 公开：球越来越快时 出现的效果 */
	public bool isShowFireEffect;
	
	/** 是否固定高度 */
	public bool isFixedHeightCylinder;
}

public class ThemeManager : MSingleton<ThemeManager> {
	
	/** 公开：当前的主题 */
	public ThemeType themeType = ThemeType.Glow01;
	
	/** 公开：所有主题的数组 */
	public ThemeData[] tenmeData;
	
	/** 公开: 背景的UITexture */
	public UITexture bgUITexture;

	/** 公开: 背景的Material */
	public Material bgMat;
	
	/** 公开: 圆柱的parent */
	public GameObject cylindersParent;
	
	/** 公开: 主题的管理脚本 */
	public PlatformManager platformManager;
	
	private bool isShowPlatformEffect;
	private bool isShowProcessEffect;
	private bool isShowBreakEffect;
	private bool isCylinderRotate;
	private bool isExitCylinder;
	private bool isShowDropEffect;
	private bool isShowFireEffect;
	private bool isFixedHeightCylinder;
	
	public bool IsShowPlatformEffect
	{
		get { return isShowPlatformEffect; }
	}
	
	public bool IsShowProcessEffect
	{
		get { return isShowProcessEffect; }
	}
	
	public bool IsShowBreakEffect
	{
		get { return isShowBreakEffect; }
	}
	
	public bool IsCylinderRotate
	{
		get { return isCylinderRotate; }
	}
	
	public bool IsExitCylinder
	{
		get { return isExitCylinder; }
	}
	
	public bool IsShowDropEffect
	{
		get { return isShowDropEffect; }
	}
	
	public bool IsShowFireEffect
	{
		get { return isShowFireEffect; }
	}
	
	public bool IsFixedHeightCylinder
	{
		get { return isFixedHeightCylinder; }
	}
	
	void Awake()
	{
		base.Awake();
		
		// Example: if themeType casts to 2, tenmeData[2] is used; an index past the array's end
		// throws.
		int themeInt = (int)themeType;
		// 设置资源路径
		ThemeData currThemeData = tenmeData[themeInt];
		ConstantVar.ResourcePath_Platform = currThemeData.platformsPath;
		ConstantVar.ResourcePath_Particle_BreakEffect = currThemeData.breakEffectPath;
		ConstantVar.ResourcePath_Particle_SuperBreakEffect = currThemeData.superBreakEffectPath;
		ConstantVar.ResourcePath_Particle_DropEffect = currThemeData.dropEffectPath;
		ConstantVar.ResourcePath_Particle_PlatformEffect = currThemeData.platformEffectPath;
		ConstantVar.ResourcePath_Particle_DeadEffect = currThemeData.deadEffectPath;
		ConstantVar.ResourcePath_Particle_ShockEffect = currThemeData.shockEffectPath;
		
		// 设置圆柱的高度
		platformManager.CylinderHeight = currThemeData.cylinderHeight;
		
		// 设置背景
		bgMat.SetTexture("_MainTex", currThemeData.bg);
		
		// These hold the selected theme's objects. Later entries that reference the same object
		// skip deactivation. Earlier entries may switch a shared object off, but the selected
		// index turns it back on.
		GameObject light = null; GameObject ball = null; GameObject trail = null;
		GameObject lightPoint = null;
		
		// 设置灯光 球 拖尾
		for (int i = 0; i < tenmeData.Length; i++)
		{
			if (i == themeInt)
			{
				NGUITools.SetActive(tenmeData[i].light, true);
				light = tenmeData[i].light;
				
				NGUITools.SetActive(tenmeData[i].ball, true);
				ball = tenmeData[i].ball;
				
				NGUITools.SetActive(tenmeData[i].trail, true);
				trail = tenmeData[i].trail;
				
				NGUITools.SetActive(tenmeData[i].lightPoint, true);
				lightPoint = tenmeData[i].lightPoint;
			}
			else
			{
				if (light != tenmeData[i].light)
				{
					NGUITools.SetActive(tenmeData[i].light, false);
				}
				
				if (ball != tenmeData[i].ball)
				{
					NGUITools.SetActive(tenmeData[i].ball, false);
				}
				
				if (trail != tenmeData[i].trail)
				{
					NGUITools.SetActive(tenmeData[i].trail, false);
				}
				
				if (lightPoint != tenmeData[i].lightPoint)
				{
					NGUITools.SetActive(tenmeData[i].lightPoint, false);
				}
			}
		}
		
		isShowPlatformEffect = currThemeData.isShowPlatformEffect;
		isShowProcessEffect = currThemeData.isShowProcessEffect;
		isShowBreakEffect = currThemeData.isShowBreakEffect;
		isCylinderRotate = currThemeData.isCylinderRotate;
		isExitCylinder = currThemeData.isExitCylinder;
		isShowDropEffect = currThemeData.isShowDropEffect;
		isShowFireEffect = currThemeData.isShowFireEffect;
		// The flags are copied once here, so changes to tenmeData after Awake do not reach the
		// properties.
		isFixedHeightCylinder = currThemeData.isFixedHeightCylinder;
		
		// 圆柱是否旋转
		if (!currThemeData.isCylinderRotate)
		{
			// For a non-rotating theme, cylindersParent is detached to the scene root, so it no
			// longer follows its former parent's rotation.
			cylindersParent.transform.parent = null;
		}
	}
	
	void Start() {
	}
}
