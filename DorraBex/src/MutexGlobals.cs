/*
 * Holds one shared, static dictionary of mutexes keyed by integer.
 */
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
internal class MutexGlobals
{
    public static Dictionary<int, System.Threading.Mutex> MutexDictionary = null;
}
