/*
 * Holds an indexed list of arc settings, seeded with (1, 1, 0) at index 0 and (1, 0.5, 1) at index
 * 1. Lookups are forgiving: a bad index falls back to the first entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using VeldaVel.Struct;
using VeldaVel.Res;
using VeldaVel.Base.Effect;

namespace VeldaVel.Base.Effect
{
    /// <summary>
    /// 特效参数
    /// </summary>
    public class EffectParams : Singleton<EffectParams>
    {
        List<ParabolaParam> _parabola = new List<ParabolaParam>();

        public EffectParams()
        {
            AddParabolaParam(new ParabolaParam(1, 1, 0));
            AddParabolaParam(new ParabolaParam(1, 0.5f, 1));
        }

        public void AddParabolaParam(ParabolaParam param)
        {
            _parabola.Add(param);
        }

        public void SetParabolaParam(int index, ParabolaParam param)
        {
            // Out-of-range indexes are ignored; this only replaces entries, and AddParabolaParam
            // grows the list.
            if (index < 0 || index >= _parabola.Count)
            {
                return;
            }

            _parabola[index] = param;
        }

        public ParabolaParam GetParabolaParam(int index)
        {
            if (_parabola.Count == 0)
            {
                return null;
            }

            // An out-of-range index falls back to entry 0, so null is returned only when the list
            // is empty.
            if (index < 0 || index >= _parabola.Count)
            {
                index = 0;
            }

            return _parabola[index];
        }
    }
}
