using System.Security.Principal;

namespace DalneVio.Code.Security
{
    /// <summary>The signed-in web user: the forms ticket's name and the user's kullanicilar row.</summary>
    public class CustomIdentity : IIdentity
    {
        public CustomIdentity(string userKodu, int userRoleId, int? hesapKartKodu)
        {
            UserKodu = userKodu;
            UserRoleId = userRoleId;
            HesapKartKodu = hesapKartKodu;
        }

        public string UserKodu { get; private set; }
        public int UserRoleId { get; private set; }
        public int? HesapKartKodu { get; private set; }

        public string Name { get { return UserKodu; } }
        public string AuthenticationType { get { return "Forms"; } }
        /// <summary>
        /// Always true, so holding a CustomIdentity counts as being signed in; it must not be built
        /// for an anonymous request.
        /// </summary>
        public bool IsAuthenticated { get { return true; } }
    }

    public class CustomPrincipal : IPrincipal
    {
        public CustomPrincipal(CustomIdentity identity)
        {
            CustomIdentity = identity;
        }

        public CustomIdentity CustomIdentity { get; private set; }
        public IIdentity Identity { get { return CustomIdentity; } }

        public bool IsInRole(string role)
        {
            // Always false, so Authorize(Roles = ...) and other IPrincipal role checks never pass;
            // UserRoleId is not consulted here.
            return false;
        }
    }
}
