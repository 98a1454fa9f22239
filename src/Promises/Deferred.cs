/*
 * Exposes Deferred<object> under a non-generic name, adding no members.
 */
namespace Promises
{
    public class Deferred : Deferred<object> { }
}
