namespace PelreLin.DranoVel.Web
{
    using Service;

    /// <summary>
    /// DIA Settings class
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Gets or sets a value indicating URI of dia Identity Service
        /// </summary>
        public const string URI = "http://accounts-api.example";

        /// <summary>
        /// Gets or sets a value indicating Sendgrid host
        /// </summary>
        public const string host = "smtp.sendgrid.net";

        /// <summary>
        /// Gets or sets a value indicating Sendgrid port number
        /// </summary>
        public const string port = "587";

        /// <summary>
        /// Gets or sets a value indicating Sendgrid username
        /// </summary>
        public const string username = "<SENDGRID_USERNAME>";

        /// <summary>
        /// Gets or sets a value indicating Sendgrid password
        /// </summary>
        public const string password = "<SENDGRID_PASSWORD>";

        /// <summary>
        /// Gets or sets a value indicating SignInCode
        /// </summary>
        public static string SignInCode = "AADB2C90118";

        /// <summary>
        /// Gets or sets a value indicating Tenant
        /// </summary>
        public static string Tenant = Decryptor.Decrypt("FF8D08C4D4FDA2EF07C9C1F98CC785F791B4CE6BD5019A617B0EC1824104C167882E5CCAE63E481D");

        /// <summary>
        /// Gets or sets a value indicating Policy Sign Up/Sign In
        /// </summary>
        public static string PolicySignUpSignIn = Decryptor.Decrypt("FF8D08C4D4FDA2EF07C9C1F98CC785F791B4CE6BD5019A617B0EC1824104C167882E5CCAE63E481D");

        /// <summary>
        /// Gets or sets a value indicating Policy Reset password 
        /// </summary>
        public static string PolicyResetPassword = Decryptor.Decrypt("FF8D08C4D4FDA2EF07C9C1F98CC785F791B4CE6BD5019A617B0EC1824104C167882E5CCAE63E481D");

        /// <summary>
        /// Gets or sets a value indicating API scopes
        /// </summary>
        public static string ApiScopesString = Decryptor.Decrypt("FF8D95AECA18424D8A0AAA360BFEDB7A357B8265877B8747A8D059D012A29BD10CC31D98EBC9E0A0");

        /// <summary>
        /// Gets or sets a base authority of B2C tenant
        /// </summary>
        public static string BaseAuthority = Decryptor.Decrypt("FF8D9550C33E9F0F727244895E7A3789DA6BCF45BA7FC5CDB6B785A0BF52CCCE90B279351398BBA81A69B0B2421C5E2BA01A401DFECAD2E86A88D14B0A3C1E63");

        /// <summary>
        /// Gets or sets a value indicating Authority
        /// </summary>
        public static string Authority = BaseAuthority.Replace("{tenant}", Tenant).Replace("{policy}", PolicySignUpSignIn);

        /// <summary>
        /// Gets or sets a value indicating Authority Reset password 
        /// </summary>
        public static string AuthorityResetPassword = BaseAuthority.Replace("{tenant}", Tenant).Replace("{policy}", PolicyResetPassword);

        /// <summary>
        /// Gets or sets a value indicating URI of user details API
        /// </summary>
        /// <summary>
        /// Gets the application's client id, redirect URL and API scopes for sign-in; the client
        /// id and redirect URL come from the program's configuration file.
        /// </summary>
        public static string CientId = System.Configuration.ConfigurationManager.AppSettings["ClientId"];

        public static string RedirectURL = System.Configuration.ConfigurationManager.AppSettings["RedirectURL"];

        public static string[] Scopes = { ApiScopesString };

        public static string UserApiURI = Decryptor.Decrypt("FF8D95AECA18424D8A0AAA360BFEDB7A948B8DA1LN03E94E116923D9F3660DCF850BA8134ADCAE75A0A971C429CEF9CE018472E60A4CA7A");
    }
}
