namespace FphBase.DataClasses
{
    /// <summary>
    /// The texts of one rule, as read from ErrorInfos.json. Type is the ErrorType's name.
    /// </summary>
    public class ErrorInfo
    {
        public string Type { get; set; }

        public string Title { get; set; }

        public string ShortDescription { get; set; }

        public string Description { get; set; }
    }
}
