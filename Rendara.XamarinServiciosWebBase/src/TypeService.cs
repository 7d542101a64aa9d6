/*
 * Names the two API variants, V2 and V3, matching IApiClient's method suffixes.
 */
namespace Rendara.XamarinServiciosWebBase
{
    public enum TypeService
    {
        V2, V3
    }
}
