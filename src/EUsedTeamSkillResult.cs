/// <summary>
/// The outcome of a request to cast the team skill.
/// </summary>
public enum EUsedTeamSkillResult
{
    EUTSR_TeamSkillSuccess,
    EUTSR_TeamSkillEnergyNotEnoughFailure,
    EUTSR_TeamSkillCastingFailure,
    EUTSR_TeamSkillLeadIsDeadFailure,
    EUTSR_TeamSkillNotContainLeaderFailure,
    EUTSR_TeamSkillNotInFightAreaFailure,
    EUTSR_TeamSkillNotMatchTargetFailure,
    EUTSR_TeamSkillCrackPlotFailure,
    EUTSR_TeamSkillWinFailure,
}
