namespace Rain.Login
{
    /// <summary>
    /// A prompt window that the login form may have open over it; the login form closes it when
    /// it shows a new QR code.
    /// </summary>
    public class LoginPrompt : RainForms.ShadowForm
    {
    }
}
