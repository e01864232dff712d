namespace CatiaAider.Shared
{
    /// <summary>
    /// Result of a data call: IsSuccess with Body, or a failure Message (and its stack trace).
    /// </summary>
    public class ApiResponse
    {
        public ApiResponse()
        {
        }

        public ApiResponse(bool isSuccess, object body)
        {
            IsSuccess = isSuccess;
            Body = body;
        }

        public ApiResponse(string message)
        {
            Message = message;
        }

        public ApiResponse(string message, string stackTrace) : this(message)
        {
            StackTrace = stackTrace;
        }

        public bool IsSuccess { get; set; }

        public object Body { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }
    }
}
