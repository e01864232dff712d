namespace CatiaAider.Domain.AboutModule.Dtos
{
    /// <summary>A new account, as the About page sends it to the account server.</summary>
    public class RegisterDto
    {
        public string PhoneCode { get; set; }
        public string PhoneNumber { get; set; }
        public string Company { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
