/*
 * Holds the fixed list of DevExpress theme names from which a visual theme can be chosen.
 */
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace SoldeLor.Client.Shared
{
    public static class Utils
    {    
        public static readonly string[] DevExpressThemes = new string[]
        {        
        "blazing-berry",
        "purple",
        "office-white",
        "blazing-dark",
        };
    
    }
}
