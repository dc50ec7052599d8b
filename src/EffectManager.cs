/*
 * Creates effect objects either at once or through deferred loading, and owns one shared
 * EffectController that advances only when Update is called. The CreateEffect that takes just a
 * name loads a prefab under "effect/" and returns a new instance. The overload that takes a
 * BaseEffect uses bCreatePrefabEffect to choose between an idle-task prefab load and an
 * asset-bundle load from effectFolder. Both of those paths return null at once and pass the effect
 * on to the deferred load. StopAllParticle is a standalone helper for halting emission on an
 * effect hierarchy.
 */
using System;
using System.Text;
using LitJson;
using UnityEngine;
using VeldaVel.Struct;
using VeldaVel.Base.Effect;
using VeldaVel.Res;
using VeldaVel.Effect;

/// <summary>
/// Effect管理器，主要创建及删除特效用
/// </summary>

public class EffectManager : Singleton<EffectManager>
{
    public GameObject uiEffectRoot;
    public bool bCreatePrefabEffect = false;
    string effectFolder = "effects";

    EffectController _ctrlGlobal = null; // 默认特效管理器

    public EffectManager()
    {
        _ctrlGlobal = new EffectController();
    }

    public void SetEffectFolder(string folder)
    {
        effectFolder = folder;
    }

    public GameObject CreateEffect(string str)
    {
        GameObject obj = null;
        GameObject objectAsset = null;

        try
        {
            // A load that throws is treated like a missing prefab: objectAsset stays null and the
            // method returns null.
            objectAsset = ResourcesMgr.It.LoadLocalPrefab("effect/" + str, eResLifeType.lifetype_delay) as GameObject;
        }catch (Exception ){

        }

        if(objectAsset == null)
            return null;

        obj = UnityEngine.Object.Instantiate(objectAsset) as GameObject;

        return obj;
    }

    public string GetEffectRelativePath(string str)
    {
        StringBuilder rltPath = new StringBuilder(200);
        // Builds "<effectFolder>/<name>", the same path CreateEffectFromStream loads; with the
        // default folder, the name "fire" gives "effects/fire".
        rltPath.AppendFormat("{0}/{1}", effectFolder, str);

        return rltPath.ToString();
    }

    /// <summary>
    /// 加载资源包中的特效
    /// </summary>
    public GameObject CreateEffectFromStream(string str, BaseEffect effect)
    {
        StringBuilder effectPath = new StringBuilder(200);
        effectPath.AppendFormat("{0}/{1}", effectFolder, str);
        string strEffectPath = effectPath.ToString();

        Singleton<SAssetBundleMgr>.It.LoadRes(Singleton<ResCategoryMgr>.It.effect,
                    strEffectPath,
                    new LoadEffectResNotify(effect),
                    typeof(GameObject));

        // The effect goes only to the notify object, so callers get nothing back here.
        return null;
    }

    /// <summary>
    /// 创建特效，通过Prefab方式
    /// </summary>
    public GameObject CreateEffectFromPrefab(string str, BaseEffect effect)
    {
        StringBuilder strPath = new StringBuilder(200);
        // This path ignores effectFolder and always uses the fixed "Prefab/effect/" prefix.
        strPath.AppendFormat("Prefab/effect/{0}", str);

		Debug.Log("load:" + strPath.ToString());
        // The task takes a reference on effect now; when it runs, it binds the new instance to the
        // effect if that is a BaseObjectEffect.
        IdleTaskMgr.It.AddTask(new CTask_EffectLoadPrefab(strPath.ToString(), effect));

        return null;
    }

    /// <summary>
    /// 创建特效
    /// </summary>
    public void CreateEffect(string str, BaseEffect effect)
    {
        if (bCreatePrefabEffect)
        {
            CreateEffectFromPrefab(str, effect);
        }else
        {
            CreateEffectFromStream(str, effect);
        }

    }

    public static void StopAllParticle(GameObject effect) {
        if (effect == null) {
            return;
        }

        ParticleSystem[] systems = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem system in systems)
        {
            // Only emission is switched off, so particles already alive finish their lifetime.
            // Both ParticleSystem and ParticleEmitter components in all children are covered.
            system.enableEmission = false;
        }

        ParticleEmitter[] emitters = effect.GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter emitter in emitters)
        {
            emitter.emit = false;
        }
    }

    public EffectController GetGlobalCtrl()
    {
        return this._ctrlGlobal;
    }

    public void Update()
    {
        GetGlobalCtrl().Update();
    }

}
