/*
 * Runs a SAP WAS call that returns a result plus BAPIRET2 messages, and turns the outcome into a
 * WasCallResult of Ok, Error or Exception. A message array judged as a failure can queue an error
 * dialog, and its first message is checked for a broken session. Connection errors are rethrown by
 * default, while any other exception is logged, can be shown to the user, and is returned as a
 * result. WasCall runs the same logic for a synchronous call and blocks until it finishes.
 */
using PellaLix.Session.Service.Extensions;
using PellaLix.Session.Util;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Session;
using SapWas;

public static class WasCallExtensions
{
    public static async Task<WasCallResult<T>> WasCallAsync<T>(
        this IWasCallContext ctx,
        string opName,
        Func<Task<(T Result, BAPIRET2[]? Return)>> call,
        bool showErrors = true,
        bool handleBrokenSession = true,
        Func<BAPIRET2[], bool>? isFailure = null,
        Func<BAPIRET2[], string>? formatMessages = null,
        bool propagateConnectionException = true,
        bool successIfExceptionOccurs = false)
    {
        // By default any non-empty return array counts as a failure.
        isFailure ??= rets => rets is { Length: > 0 };
        formatMessages ??= Vallalor.Babel.Util.StringUtil.FormatMessages;

        try
        {
            var (result, rets) = await call().ConfigureAwait(false);

            // A null or empty array is always Ok, and isFailure is never asked about it.
            if (rets is { Length: > 0 } && isFailure(rets))
            {
                if (showErrors)
                    await ctx.DialogService.QueueDialog(
                        IDialogService.DialogType.ERROR, message: formatMessages(rets))
                        .ConfigureAwait(false);

                var broken = false;
                if (handleBrokenSession)
                {
                    // Only the first return message is used for the broken-session check.
                    broken = BabelSessionServiceUtil.HandleBrokenSession(
                        new ReturnParam(rets[0], ctx.Manager), ctx.Session.SessionId, ctx.Logger, ctx.Navigator);
                }

                return WasCallResult<T>.Error(rets, broken);
            }

            return WasCallResult<T>.Ok(result);
        }
        catch (WasConnectionErrorException ex)
        {
            // Connection errors skip logging and the dialog in both branches. Here they are either
            // rethrown unchanged or wrapped in an Exception result.
            if (propagateConnectionException) throw;
            return WasCallResult<T>.Exception(ex);
        }
        catch (Exception ex)
        {
            // All other exceptions are logged and returned, never rethrown. With
            // successIfExceptionOccurs they count as success with a default value.
            ctx.Logger.Error(ctx, $"Exception: {opName}", ex);

            if (showErrors)
                await ctx.DialogService.QueueDialog(
                    IDialogService.DialogType.ERROR, message: ex.Message).ConfigureAwait(false);

            return successIfExceptionOccurs ? WasCallResult<T>.Ok(default) : WasCallResult<T>.Exception(ex);
        }
    }

    public static WasCallResult<T> WasCall<T>(
    this IWasCallContext ctx,
    string opName,
    Func<(T Result, BAPIRET2[]? Return)> call,
    bool showErrors = true,
    bool handleBrokenSession = true,
    Func<BAPIRET2[], bool>? isFailure = null,
    Func<BAPIRET2[], string>? formatMessages = null,
    bool propagateConnectionException = true,
    bool successIfExceptionOccurs = false)
    {
        // call() runs inside the lambda that WasCallAsync invokes in its try block, so its
        // exceptions are handled the same way as in the async path. GetResult rethrows a
        // propagated connection exception directly, not wrapped in an AggregateException.
        return ctx.WasCallAsync(
            opName,
            () => Task.FromResult(call()),
            showErrors,
            handleBrokenSession,
            isFailure,
            formatMessages,
            propagateConnectionException,
            successIfExceptionOccurs
        ).GetAwaiter().GetResult();
    }
}
