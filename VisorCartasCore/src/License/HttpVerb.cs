/*
 * Names the four HTTP request methods: GET, POST, PUT and DELETE.
 */
namespace VisorCartas.License
{
    public enum HttpVerb
    {
        GET, POST, PUT, DELETE
    }
}
