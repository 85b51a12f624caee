/*
 * Process-wide cache of two bearer tokens and their fetch times; the empty strings make the first
 * request fetch a token.
 */
using System;

namespace PelreLin.DranoVel.Web.Authentication {
    static class Token {
        public static string userManagementToken = string.Empty;
        public static DateTime userManagementTokenExpiry = DateTime.Now;
        public static string productVaultToken = string.Empty;
        public static DateTime productVaultTokenExpiry = DateTime.Now;
    }
}
