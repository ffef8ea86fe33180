/*
 * Keeps one session per manager: it is created on the first request and reused afterwards.
 * Starting a new session resets the existing session in place, then uses reflection to check that
 * its non-public instance fields are empty, default or null, and throws if any is not. Failures
 * are logged and rethrown. Each GetSession call also writes the session's non-null public fields
 * to the debug log.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Text;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using BabelGlobalUtil;
using System.Collections.Generic;
using Vallalor.Babel.BO.Persistence;

namespace PellaLix.Session.Util;

public class SessionManager : ISessionManager
{
	/// <summary>
	/// Null until the first GetSession or StartNewSession call; after that the same object is reset
	/// rather than replaced.
	/// </summary>
	private ISession currentSession;
	private Lazy<ILoggingService> logging;
	private Lazy<IPersistenceConnection> persistenceConnection;

	[Inject]
	public SessionManager(Lazy<ILoggingService> logging, Lazy<IPersistenceConnection> persistenceConnection)
	{
		this.logging = logging;
		this.persistenceConnection = persistenceConnection;
	}

	public ISession GetSession()
	{
		if (currentSession == null)
		{
			StartNewSession();
		}

		// Log all non-null fields to verify the content
		LogAllNonNullFields(currentSession);

		return currentSession;
	}

	public void StartNewSession()
	{
		try
		{
			if (currentSession != null)
			{
				// Reset the existing session
				currentSession.Reset();

				// Check that all fields are reset
				VerifyFieldsAreReset(currentSession);
			}
			else
			{
				// Create a new session
				currentSession = new BabelSession(logging.Value, persistenceConnection);
			}
		}
		catch (Exception exc)
		{
			logging.Value.Error(this, "StartNewSession:", exc);
			// A bare throw keeps the original stack trace, so callers see the reset or
			// verification failure itself.
			throw;
		}
	}

	public void VerifyFieldsAreReset(object obj)
	{
		// Only non-public instance fields of the runtime type are checked, so public fields can
		// keep stale values unnoticed.
		FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (FieldInfo field in fields)
		{
			if (Attribute.IsDefined(field, typeof(IgnoreResetCheckAttribute)))
			{
				continue; // Skip this field
			}

			object value = field.GetValue(obj);

			// Strings are tested before the IEnumerable branch because string is also IEnumerable;
			// both null and empty pass.
			if (field.FieldType == typeof(string))
			{
				if (!string.IsNullOrEmpty((string)value))
				{
					throw new InvalidOperationException($"Field '{field.Name}' was not reset to an empty string.");
				}
			}
			else if (field.FieldType.IsValueType)
			{
				if (field.FieldType.IsEnum)
				{
					// A field holding 2 fails, while 0 passes even when no member is named for it.
					object defaultEnumValue = Enum.ToObject(field.FieldType, 0);
					if (!value.Equals(defaultEnumValue))
					{
						throw new InvalidOperationException($"Field '{field.Name}' was not reset to '{defaultEnumValue}'. Current value: '{value}'");
					}
				}
				else
				{
					object defaultValue = Activator.CreateInstance(field.FieldType);
					if (!object.Equals(value, defaultValue))
					{
						throw new InvalidOperationException($"Field '{field.Name}' was not reset to its default value.");
					}
				}
			}
			else if (typeof(IEnumerable).IsAssignableFrom(field.FieldType))
			{
				// Null collections and enumerables that are not ICollection pass without any
				// check.
				ICollection collection = value as ICollection;
				if (collection != null && collection.Count > 0)
				{
					throw new InvalidOperationException($"Field '{field.Name}' was not reset to an empty collection.");
				}
			}
			else
			{
				if (value != null)
				{
					throw new InvalidOperationException($"Field '{field.Name}' was not reset to null.");
				}
			}
		}
	}

	public void LogAllNonNullFields(object obj)
	{
		if (obj == null)
		{
			logging.Value.Debug(this, "LogAllNonNullFields: object is null.");
			return;
		}
		FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
		StringBuilder sb = new StringBuilder();

		foreach (FieldInfo field in fields)
		{
			object value = field.GetValue(obj);
			if (value != null)
			{
				sb.AppendLine($"Field '{field.Name}' is not null (value: '{value}').");
			}
		}

		string output = sb.ToString();
		// Nothing is logged when every public field is null.
		if (!string.IsNullOrEmpty(output))
		{
			logging.Value.Debug(this, "LogAllNonNullFields: " + output);
		}
	}
}
