namespace Rain
{
    /// <summary>
    /// Kind of item kept in the user's cloud library; the value is the type sent to the server
    /// with the folder requests.
    /// </summary>
    public enum StudyItemType
    {
        Lesson = 1,
        Paper = 2
    }
}
