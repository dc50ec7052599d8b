using UnityEngine;
using VeldaVel.Res;
using VeldaVel.Base.Effect;

namespace VeldaVel.Effect
{
    /// <summary>
    /// 加载effect任务
    /// </summary>
    public class CTask_EffectLoadPrefab : IdleTask
    {
        string _path;
        BaseEffect _effect;

        public CTask_EffectLoadPrefab(string strPath, BaseEffect effect)
        {
            _path = strPath;
            _effect = effect;

            // Holds a reference on the effect until Execute runs on the idle queue, so the effect
            // is kept while the task waits.
            _effect.AddRef();
        }

        public override void Execute()
        {
            if (0 == _effect.Free())
            {
                return;
            }

            // Free releases the reference taken in the constructor; when it returns 0 the load and
            // instantiation are skipped entirely, as is instantiation when the prefab is missing.
            GameObject objectAsset = ResourcesMgr.It.LoadLocalPrefab(_path, eResLifeType.lifetype_delay) as GameObject;
            if (objectAsset == null) { return; }
            GameObject obj = UnityEngine.Object.Instantiate(objectAsset) as GameObject;

            BaseObjectEffect bObj = _effect as BaseObjectEffect;
            if (null == bObj) { return; }

            bObj.effect = obj;
            bObj.Bind();
        }
    }
}
