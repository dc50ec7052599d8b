/*
 * Holds two static values shared by all callers: the center position enemies are placed around and
 * the angle they face at start. Each has a plain setter and getter. The center defaults to
 * Vector3.zero until SetEnemyCenterPos is called.
 */
using UnityEngine;
using System;
using Game.CharState;
using VeldaVel.Base.Effect;
using VeldaVel.Base.Oper;
using VeldaVel.Events;
using VeldaVel.Manager;
using VeldaVel.Skill;
using VeldaVel.Sound;
using VeldaVel.Base.AI;
using VeldaVel.Char;
using VeldaVel.Util;
using VeldaVel;

namespace Game {
    // 角色配置 配置角色设置
    public class GameCharCfg {
        private static Vector3 _vCenterPos;

        /// <summary>
        /// Starts at -π/2 radians, a quarter turn, and keeps that value until SetEnemyForwardAngel
        /// replaces it.
        /// </summary>
        private static float _fEnemyForwardAngel = -(float)Math.PI * 0.5f;

        // 设置敌人开始的角度 敌人出生管理器的数据调用
        public static void SetEnemyForwardAngel( float fAngel ) {
            _fEnemyForwardAngel = fAngel;
        }

        // 调用敌人出生管理器的数据调用
        public static float GetEnemyForwardAngel() {
            return _fEnemyForwardAngel;
        }

        public static Vector3 GetEnemyCenterPos() {
            return _vCenterPos;
        }

        public static void SetEnemyCenterPos( Vector3 vPos ) {
            _vCenterPos = vPos;
        }
    }
}
