/*
 * Lifetime policies for loaded resources, given explicit values 0 through 5 so each value stays
 * fixed if members are reordered.
 */
using UnityEngine;

namespace VeldaVel
{
    namespace Res
    {
        public enum eResLifeType
        {
            lifetype_none = 0,
            lifetype_neverexpired = 1,          //由他人销毁
            lifetype_keepinscene = 2,           //保持于scene的时间长短
            lifetype_delay = 3,                 //延时Unload的resource
            lifetype_unloadASA = 4,             //只卸载asa
            lifetype_torelease = 5,             //不再管理的资源，由release脚本管理
        }
    }
}
