/*
 * Two exception types with no members, told apart only by type when caught.
 */
using System;

namespace Launcher.Device
{
    public class HandlerResultCancelException : Exception
    {
        
    }

    public class HandlerResultOnlineUpdateException : Exception
    {
        
    }
}
