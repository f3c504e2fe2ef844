// Stand-in for the platform's sign-in and invite service (outside service, not rebuilt): see README.md.
using UnityEngine;

namespace SignIn
{
    /// <summary>No service is reached: nobody is signed in, so no invite is ever sent.</summary>
    public static class SignInService
    {
        /// <summary>Would open the service's invite screen for the player on this controller; says that no invite was sent.</summary>
        public static bool SendInvite(int controllerId)
        {
            Debug.Log("No invite was sent: there is no sign-in service.");
            return false;
        }
    }
}
