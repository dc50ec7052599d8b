/*
 * Callbacks a character makes to its owner: init done, model attachment, battle position, skill
 * phases with object skill IDs, death, ranges and per-frame updates.
 */
using UnityEngine;

public interface ICharOwner
{
    //角色本身初始化完成
    void OnInitOver();

    //角色的参考点
    Transform GetModelParent();
    //处理Model挂接
    void OnPreModelAttached(Transform model);
    void OnModelAttached(Transform model);

    //角色的战斗坐标，主要用于计算距离
    Vector3 GetCharBattlePos();
    
    void PreSkill(object skillID, object ret);
    void OnSkillHit(object skillID);
    void PostSkill(object skillID);

    void OnDead();

    float GetAttackRange();
    float GetBodyRange();

    void Update();
    void LateUpdate();
};
