/*
 * Request methods numbered from 0: GET, then POST, PUT and DELETE variants.
 */
namespace Libraries
{
    public enum Method
    {
        GET = 0,
        POST_FORM,
        POST_STRING,
        POST_BYTES,
        PUT_STRING,
        PUT_BYTES,
        DELETE
    }
}
