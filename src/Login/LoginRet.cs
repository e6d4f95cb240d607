namespace Rain.Data.Login
{
    /// <summary>
    /// Reply of the web API's PC login (/pc/login/verify_pwd_login_pc): on success data is the
    /// user (the same JSON the companion program hands over for a QR login); on failure
    /// status_code tells why (300401/300402 bad format, 300409 no account, 300404/300405 code
    /// invalid, 300410 wrong password).
    /// </summary>
    public class LoginRet : RainRet
    {
        public int status_code { get; set; }
        public object data { get; set; }
    }

    /// <summary>
    /// Reply of /pc/login/send_sms_login_code; status_code as in LoginRet.
    /// </summary>
    public class SmsCodeRet : RainRet
    {
        public int status_code { get; set; }
    }
}
