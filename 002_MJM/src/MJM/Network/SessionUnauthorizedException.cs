/*
 * Thrown on the main thread by HttpPostBase when a request other than Logout.RequestIndex gets
 * HTTP 401.
 */
using System;

namespace MJM.Network
{
	class SessionUnauthorizedException : ApplicationException
	{
	}
}
