namespace PelreLin.DranoVel.Web
{
    using System;
    using System.Configuration;
    using Newtonsoft.Json;
    using Service;

    /// <summary>
    /// class containing authentication related parameters
    /// </summary>
    internal class ConnectionParams
    {
        /// <summary>
        /// Gets or sets a value indicating SigninCode
        /// </summary>
        public string SignInCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Tenant
        /// </summary>
        public string Tenant { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Policy Sign Up/Sign In
        /// </summary>
        public string PolicySignUpSignIn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Policy Edit Profile 
        /// </summary>
        public string PolicyEditProfile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Policy Reset password 
        /// </summary>
        public string PolicyResetPassword { get; set; }

        /// <summary>
        /// Gets or sets a value indicating API scopes
        /// </summary>
        public string[] ApiScopes { get; set; }

        /// <summary>
        /// Gets or sets a base authority of B2C tenant
        /// </summary>
        public string BaseAuthority { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Authority
        /// </summary>
        public string Authority { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Authority Edit Profile 
        /// </summary>
        public string AuthorityEditProfile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating Authority Reset password 
        /// </summary>
        public string AuthorityResetPassword { get; set; }

        /// <summary>
        /// Gets or sets a value indicating URI of user details API
        /// </summary>
        public string UserDetailsURI { get; set; }

        public ConnectionParams()
        {
            SignInCode = "AADB2C90118";
            Tenant = Decryptor.Decrypt(ConfigurationManager.AppSettings["TenantString"]);
            PolicySignUpSignIn = Decryptor.Decrypt(ConfigurationManager.AppSettings["PolicySignInString"]);
            PolicyEditProfile = Decryptor.Decrypt(ConfigurationManager.AppSettings["PolicyEditProfileString"]);
            PolicyResetPassword = Decryptor.Decrypt(ConfigurationManager.AppSettings["PolicyResetPasswordString"]);
            BaseAuthority = Decryptor.Decrypt(ConfigurationManager.AppSettings["BaseAuthorityString"]);

            Authority = BaseAuthority.Replace("{tenant}", Tenant).Replace("{policy}", PolicySignUpSignIn);
            AuthorityEditProfile = BaseAuthority.Replace("{tenant}", Tenant).Replace("{policy}", PolicyEditProfile);
            AuthorityResetPassword = BaseAuthority.Replace("{tenant}", Tenant).Replace("{policy}", PolicyResetPassword);
            UserDetailsURI = Decryptor.Decrypt(ConfigurationManager.AppSettings["UserDetailsURIString"]);
        }
    }
}
