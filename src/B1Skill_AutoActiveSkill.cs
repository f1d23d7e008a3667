using UnityEngine;

public class B1Skill_AutoActiveSkill : B1ObjectStatus
{
    protected int _curPhaseIndex = 0;

    public B1Skill_AutoActiveSkill() : base()
    {
    }

    /// <summary>
    /// Despite its name, this overload returns the current phase index.
    /// </summary>
    public int SetPhaseIndex()
    {
        return _curPhaseIndex;
    }

    /// <summary>
    /// Phase 설정
    /// 주의:이 함수는 스킬 오브젝트 생성시 호출되므로 Awake(), Start(), Cache() 이 함수들의 내부 코드는 돌지 않는다.
    /// </summary>
    /// <param name="phaseIndex"></param>
    public virtual void SetPhaseIndex(int phaseIndex)
    {
        _curPhaseIndex = phaseIndex;
    }
}
