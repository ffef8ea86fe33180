/*
 * Outcome of a WasCall: a success with a value, a failure carrying BAPIRET2 messages and a
 * broken-session flag, or a failure carrying an exception.
 */
using System;
using SapWas;

namespace PellaLix.Session.Service.Extensions;

public sealed class WasCallResult<T>
{
    public bool Success { get; }
    public T Value { get; }
    public BAPIRET2[] Returns { get; }
    public bool BrokenSessionHandled { get; }
    public Exception ExceptionField { get; }

    private WasCallResult(bool success, T value, BAPIRET2[] returns, bool broken, Exception ex)
    {
        Success = success;
        Value = value;
        Returns = returns;
        BrokenSessionHandled = broken;
        ExceptionField = ex;
    }

    public static WasCallResult<T> Ok(T value)
        => new(true, value, null, false, null);

    /// <summary>
    /// Only Exception sets ExceptionField, so a check on ExceptionField alone misses message
    /// failures.
    /// </summary>
    public static WasCallResult<T> Error(BAPIRET2[] returns, bool brokenSessionHandled)
        => new(false, default, returns, brokenSessionHandled, null);

    public static WasCallResult<T> Exception(Exception ex)
        => new(false, default, null, false, ex);
}
