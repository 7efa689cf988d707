/*
 * Delegate type that receives an Exception and returns nothing.
 */
using System;

namespace ni.async
{
	public delegate void ExceptionHandler(Exception exception);
}
