/*
 * Signs a user in through MSAL against a B2C authority and turns the outcome into a
 * UserCredentials record. Each SignInSignOut overload builds a new public client, removes every
 * cached account, forces an interactive login, and then fetches the user's profile from the user
 * API by the account's unique id, using a separately obtained API token. A 200 response fills the
 * record from the profile, and any other status fills it from the MSAL account. Failures do not
 * propagate: they are folded into Output and SignedInStatus. The overloads differ only in redirect
 * URI, browser choice and which HTTP handler carries the traffic.
 */
using PelreLin.DranoVel.Web.Authentication;
using PelreLin.DranoVel.Web.Models;
using Microsoft.Identity.Client;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.IO;
using System.Windows;

namespace PelreLin.DranoVel.Web
{
    public partial class LogInto : ILogInto
    {
        /// <summary>
        /// Lets MSAL send its HTTP traffic through a handler supplied by the caller. Each
        /// GetHttpClient call wraps that same handler instance in a new HttpClient.
        /// </summary>
        internal class MyHttpClientFactory : IMsalHttpClientFactory
        {
            /// <summary>
            /// The factory holds this handler by reference for its whole lifetime. The caller keeps
            /// ownership and must keep the handler alive while the public client can still make
            /// requests.
            /// </summary>
            private HttpClientHandler httpClientHandler;
            public MyHttpClientFactory(HttpClientHandler httpClientHandler) 
            {
                this.httpClientHandler = httpClientHandler;
            }
            public HttpClient GetHttpClient()
            {
                // A client built with this constructor disposes the handler when it is itself
                // disposed. A client obtained here must therefore not be disposed while the shared
                // handler is still needed.
                return new HttpClient(httpClientHandler);
            }
        }

        /// <summary>
        /// Uses the redirect URI from AppSettings and parents the system login UI to the main
        /// window. The returned record takes one of four shapes: signed in with profile data,
        /// signed in with account-based data, not signed in with error text in Output, or
        /// cancelled.
        /// </summary>
        public async Task<UserCredentials> SignInSignOut(string ClientID, bool SignOut)
        {
            var app = PublicClientApplicationBuilder.Create(AppSettings.CientId)
                .WithB2CAuthority(AppSettings.Authority)
                .WithRedirectUri(AppSettings.RedirectURL)
                .Build();

            var scopes = AppSettings.Scopes;

            AuthenticationResult result = null;
            // Created before the try so that both catch blocks can fill it and the final return
            // can hand it back.
            UserCredentials userCredential = new UserCredentials();
            try
            {
                var accounts = await app.GetAccountsAsync();
                var firstAccount = accounts.FirstOrDefault();
                // Re-reads the account list after each removal and stops only when none is left,
                // so sign-in always starts from an empty account cache.
                while (accounts.FirstOrDefault() != null)
                {
                    await app.RemoveAsync(accounts.FirstOrDefault());
                    accounts = await app.GetAccountsAsync();
                }

                // The main window is read here, while the earlier awaits still resume on the
                // caller's context. After the ConfigureAwait(false) below, the code may run on a
                // pool thread where WPF objects cannot be touched. If Application.Current is null,
                // this throws and the general catch handles it.
                var window = System.Windows.Application.Current.MainWindow;
                var handle = new System.Windows.Interop.WindowInteropHelper(window).Handle;

                // ForceLogin makes the user enter credentials even when a browser session exists,
                // and the handle parents the login UI to the main window.
                result = await app.AcquireTokenInteractive(scopes)
                    .WithPrompt(Prompt.ForceLogin)
                    .WithParentActivityOrWindow(handle)
                    .ExecuteAsync().ConfigureAwait(false);

                // A null result or an empty access token skips both the profile lookup and the
                // status assignment, so the record comes back with all its fields at their
                // defaults.
                if (result != null && (!string.IsNullOrEmpty(result.AccessToken)))
                {
                    // The profile request authenticates with a token from UserManagementAPIToken,
                    // not with the user's access token that was just acquired.
                    HttpClient client = new HttpClient();
                    Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                    string AuthToken = await token.GetAPIToken();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new
                    AuthenticationHeaderValue("Bearer", AuthToken.ToString());
                    client.BaseAddress = new Uri(AppSettings.UserApiURI);
                    // Waits synchronously on the request. The path is api/user/ followed by the
                    // account's unique id. Because a relative path resolves against BaseAddress, a
                    // base without a trailing slash loses its last segment.
                    HttpResponseMessage response = client.GetAsync("api/user/" + result.UniqueId.ToString()).Result;
                    // Only status 200 counts as a profile. Any other status, including other 2xx
                    // codes, falls through to the account-based values in the else branch.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        String response_string = await response.Content.ReadAsStringAsync();
                        // Newtonsoft matches JSON property names to User members
                        // case-insensitively by default, so the mapping below does not depend on
                        // the casing the API sends.
                        var model = JsonConvert.DeserializeObject<User>(response_string);
                        userCredential.Name = model.name;
                        userCredential.Email = model.email;
                        userCredential.Domain = model.organization;
                        userCredential.AddressLine1 = model.AddressLine1;
                        userCredential.AddressLine2 = model.AddressLine2;
                        userCredential.City = model.City;
                        userCredential.CountryRegion = model.CountryRegion;
                        userCredential.PostalCode = model.PostalCode;
                        userCredential.State = model.State;
                        // These casts unbox nullable flags. A null value throws
                        // InvalidOperationException, which the general catch turns into a Not
                        // Signed In record.
                        userCredential.ToseveFirstConfirmationCheckBox = (bool)model.ToseveFirstConfirmationCheckBox;
                        userCredential.ToseveSecondConfirmationCheckBox = (bool)model.ToseveSecondConfirmationCheckBox;
                        userCredential.IsRegistrationCompleted = (bool)model.IsRegistrationCompleted;
                        // A missing LCID falls back to 1033, the same value the non-200 branch
                        // assigns.
                        if (model.LCID != null)
                            userCredential.LCID = (int)model.LCID;
                        else
                            userCredential.LCID = 1033;

                    }
                    else
                    {
                        // Without a profile, the MSAL account's username fills both Name and
                        // Email, and Domain and LCID take fixed values.
                        userCredential.Name = result.Account.Username;
                        userCredential.Email = result.Account.Username;
                        userCredential.Domain = "contoso.example";
                        userCredential.LCID = 1033;
                    }
                    // On success Output carries the raw access token, but the catch blocks reuse
                    // Output for error text. Callers must check SignedInStatus before treating
                    // Output as a token.
                    userCredential.Output = result.AccessToken;
                    userCredential.SignedInStatus = "Signed In";
                    userCredential.Uid = result.UniqueId.ToString();
                }
                return userCredential;

            }
            catch (MsalException ex)
            {
                // MsalException is caught before the general handler, so it never reaches the
                // cancellation check. Its full ToString, including the stack trace, goes into
                // Output.
                userCredential.Output = "Error Acquiring Token += \n" + ex;
                userCredential.SignedInStatus = "Not Signed In";
            }
            catch (Exception ex)
            {
                // Cancellation is recognised only when the message is exactly User Cancelled,
                // compared ordinally and case-sensitively. In that case Output stays unset, and
                // Uid and SignedInStatus both carry the marker.
                if (ex.Message != "User Cancelled")
                {
                    userCredential.Output = "Error Acquiring Token += \n" + ex.Message;
                    userCredential.SignedInStatus = "Not Signed In";
                }
                else
                {
                    userCredential.Uid = "User Cancelled";
                    userCredential.SignedInStatus = "User Cancelled";
                }
            }
            // This line is reached only from the catch blocks, because the success path returns
            // inside the try.
            return userCredential;
        }
        /// <summary>
        /// Follows the same flow as the first overload, except that the redirect URI comes from the
        /// redirectURL argument. useEmbeddedBrowser chooses between an embedded window and the
        /// system login UI parented to the main window.
        /// </summary>
        public async Task<UserCredentials> SignInSignOut(string ClientID, bool SignOut, bool useEmbeddedBrowser, string redirectURL)
        {
            var app = PublicClientApplicationBuilder.Create(AppSettings.CientId)
                .WithB2CAuthority(AppSettings.Authority)
                .WithRedirectUri(redirectURL)
                .Build();

            var scopes = AppSettings.Scopes;

            AuthenticationResult result = null;
            UserCredentials userCredential = new UserCredentials();
            try
            {
                var accounts = await app.GetAccountsAsync();
                var firstAccount = accounts.FirstOrDefault();
                while (accounts.FirstOrDefault() != null)
                {
                    await app.RemoveAsync(accounts.FirstOrDefault());
                    accounts = await app.GetAccountsAsync();
                }

                var window = System.Windows.Application.Current.MainWindow;
                var handle = new System.Windows.Interop.WindowInteropHelper(window).Handle;


                // The embedded path hands MSAL an OpenBrowserAsync delegate built around the
                // window and does not use the handle. The handle is read on both paths but used
                // only by the else branch.
                if (useEmbeddedBrowser)
                {
                    // The window is created before the MSAL call and closed when the call ends,
                    // on either outcome.
                    var embeddedView = new EmbeddedBrowserWindow();

                    try
                    {
                        result = await app.AcquireTokenInteractive(scopes)
                            .WithPrompt(Prompt.ForceLogin)
                            .WithSystemWebViewOptions(new SystemWebViewOptions()
                            {
                                OpenBrowserAsync = OpenWithEmbeddedViewAsync(embeddedView)
                            })
                            .ExecuteAsync().ConfigureAwait(false);
                    }
                    finally
                    {
                        // The close goes through the window's Dispatcher because the
                        // ConfigureAwait(false) await may resume on a pool thread, and a WPF
                        // window must be closed on the thread that created it.
                        embeddedView.Dispatcher.Invoke(embeddedView.Close);
                    }
                }
                else
                {
                    result = await app.AcquireTokenInteractive(scopes)
                        .WithPrompt(Prompt.ForceLogin)
                        .WithParentActivityOrWindow(handle)
                        .ExecuteAsync().ConfigureAwait(false);
                }
                // From here to the end, the profile lookup, mapping and error handling are the
                // same as in the first overload.
                if (result != null && (!string.IsNullOrEmpty(result.AccessToken)))
                {
                    HttpClient client = new HttpClient();
                    Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                    string AuthToken = await token.GetAPIToken();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new
                    AuthenticationHeaderValue("Bearer", AuthToken.ToString());
                    client.BaseAddress = new Uri(AppSettings.UserApiURI);
                    HttpResponseMessage response = client.GetAsync("api/user/" + result.UniqueId.ToString()).Result;
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        String response_string = await response.Content.ReadAsStringAsync();
                        var model = JsonConvert.DeserializeObject<User>(response_string);
                        userCredential.Name = model.name;
                        userCredential.Email = model.email;
                        userCredential.Domain = model.organization;
                        userCredential.AddressLine1 = model.AddressLine1;
                        userCredential.AddressLine2 = model.AddressLine2;
                        userCredential.City = model.City;
                        userCredential.CountryRegion = model.CountryRegion;
                        userCredential.PostalCode = model.PostalCode;
                        userCredential.State = model.State;
                        userCredential.ToseveFirstConfirmationCheckBox = (bool)model.ToseveFirstConfirmationCheckBox;
                        userCredential.ToseveSecondConfirmationCheckBox = (bool)model.ToseveSecondConfirmationCheckBox;
                        userCredential.IsRegistrationCompleted = (bool)model.IsRegistrationCompleted;
                        if (model.LCID != null)
                            userCredential.LCID = (int)model.LCID;
                        else
                            userCredential.LCID = 1033;

                    }
                    else
                    {
                        userCredential.Name = result.Account.Username;
                        userCredential.Email = result.Account.Username;
                        userCredential.Domain = "contoso.example";
                        userCredential.LCID = 1033;
                    }
                    userCredential.Output = result.AccessToken;
                    userCredential.SignedInStatus = "Signed In";
                    userCredential.Uid = result.UniqueId.ToString();
                }
                return userCredential;

            }
            catch (MsalException ex)
            {
                userCredential.Output = "Error Acquiring Token += \n" + ex;
                userCredential.SignedInStatus = "Not Signed In";
            }
            catch (Exception ex)
            {
                if (ex.Message != "User Cancelled")
                {
                    userCredential.Output = "Error Acquiring Token += \n" + ex.Message;
                    userCredential.SignedInStatus = "Not Signed In";
                }
                else
                {
                    userCredential.Uid = "User Cancelled";
                    userCredential.SignedInStatus = "User Cancelled";
                }
            }
            return userCredential;
        }

        /// <summary>
        /// Routes all traffic through the caller's handler: MSAL's requests go through
        /// MyHttpClientFactory, and the profile request uses a client built on the same handler.
        /// Apart from that, the flow is the same as in the first overload.
        /// </summary>
        public async Task<UserCredentials> SignInSignOut(string ClientID, bool SignOut, HttpClientHandler httpClientHandler)
        {
            var app = PublicClientApplicationBuilder.Create(AppSettings.CientId)
                .WithB2CAuthority(AppSettings.Authority)
                .WithRedirectUri(AppSettings.RedirectURL)
                .WithHttpClientFactory(new MyHttpClientFactory(httpClientHandler))
                .Build();

            var scopes = AppSettings.Scopes;

            AuthenticationResult result = null;
            UserCredentials userCredential = new UserCredentials();
            try
            {
                var accounts = await app.GetAccountsAsync();
                var firstAccount = accounts.FirstOrDefault();
                while (accounts.FirstOrDefault() != null)
                {
                    await app.RemoveAsync(accounts.FirstOrDefault());
                    accounts = await app.GetAccountsAsync();
                }

                var window = System.Windows.Application.Current.MainWindow;
                var handle = new System.Windows.Interop.WindowInteropHelper(window).Handle;

                result = await app.AcquireTokenInteractive(scopes)
                    .WithPrompt(Prompt.ForceLogin)
                    .WithParentActivityOrWindow(handle)
                    .ExecuteAsync().ConfigureAwait(false);

                if (result != null && (!string.IsNullOrEmpty(result.AccessToken)))
                {
                    // This client would dispose the shared handler if it were disposed. It is not
                    // disposed in this method, so the handler stays usable by the caller and by
                    // MSAL.
                    HttpClient client = new HttpClient(httpClientHandler);
                    Authentication.UserManagementAPIToken token = new PelreLin.DranoVel.Web.Authentication.UserManagementAPIToken();
                    string AuthToken = await token.GetAPIToken();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new
                    AuthenticationHeaderValue("Bearer", AuthToken.ToString());
                    client.BaseAddress = new Uri(AppSettings.UserApiURI);
                    HttpResponseMessage response = client.GetAsync("api/user/" + result.UniqueId.ToString()).Result;
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        String response_string = await response.Content.ReadAsStringAsync();
                        var model = JsonConvert.DeserializeObject<User>(response_string);
                        userCredential.Name = model.name;
                        userCredential.Email = model.email;
                        userCredential.Domain = model.organization;
                        userCredential.AddressLine1 = model.AddressLine1;
                        userCredential.AddressLine2 = model.AddressLine2;
                        userCredential.City = model.City;
                        userCredential.CountryRegion = model.CountryRegion;
                        userCredential.PostalCode = model.PostalCode;
                        userCredential.State = model.State;
                        userCredential.ToseveFirstConfirmationCheckBox = (bool)model.ToseveFirstConfirmationCheckBox;
                        userCredential.ToseveSecondConfirmationCheckBox = (bool)model.ToseveSecondConfirmationCheckBox;
                        userCredential.IsRegistrationCompleted = (bool)model.IsRegistrationCompleted;
                        if (model.LCID != null)
                            userCredential.LCID = (int)model.LCID;
                        else
                            userCredential.LCID = 1033;

                    }
                    else
                    {
                        userCredential.Name = result.Account.Username;
                        userCredential.Email = result.Account.Username;
                        userCredential.Domain = "contoso.example";
                        userCredential.LCID = 1033;
                    }
                    userCredential.Output = result.AccessToken;
                    userCredential.SignedInStatus = "Signed In";
                    userCredential.Uid = result.UniqueId.ToString();
                }
                return userCredential;

            }
            catch (MsalException ex)
            {
                userCredential.Output = "Error Acquiring Token += \n" + ex;
                userCredential.SignedInStatus = "Not Signed In";
            }
            catch (Exception ex)
            {
                if (ex.Message != "User Cancelled")
                {
                    userCredential.Output = "Error Acquiring Token += \n" + ex.Message;
                    userCredential.SignedInStatus = "Not Signed In";
                }
                else
                {
                    userCredential.Uid = "User Cancelled";
                    userCredential.SignedInStatus = "User Cancelled";
                }
            }
            return userCredential;
        }

        /// <summary>
        /// Appends one line per call to a login log file under the local application data folder,
        /// creating the folder first if it is missing. The line is the level and the message
        /// separated by a space, so level Info with message token cached gives Info token cached.
        /// </summary>
        private static void Log(LogLevel level, string message, bool containsPii)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Fabrikam Tools\\DranoVel\\PriteRix\\logs";
            string FilePath = "PriteRix_login.log";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // Without this step, the bare file name would resolve against the process's current
            // working directory.
            if (!string.IsNullOrEmpty(path))
            {
                FilePath = System.IO.Path.Combine(path, "PriteRix_login.log");
            }
            string msg = string.Format("{0} {1}", level, message);
            // AppendAllText creates the file when it is absent, and it opens and closes the file
            // on every call.
            File.AppendAllText(FilePath, msg + Environment.NewLine);

        }
    }
}
