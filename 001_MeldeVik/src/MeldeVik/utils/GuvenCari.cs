/*
 * Declares GuvenCari, an empty class in the MeldeVik.utils namespace.
 */
namespace MeldeVik.utils 
{
    public class GuvenCari
    {

    }
}
