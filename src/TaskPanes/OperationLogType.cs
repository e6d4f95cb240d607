namespace Rain.Definations
{
    /// <summary>
    /// Behaviour log codes of the ribbon's insert-problem buttons (the ACTION_ADDPROBLEM_* codes of
    /// Logs.BehaviorLog).
    /// </summary>
    public enum OperationLogType
    {
        NewSAMC = 301,
        NewMAMC = 302,
        NewPolling = 303,
        NewFillBlank = 304
    }
}
