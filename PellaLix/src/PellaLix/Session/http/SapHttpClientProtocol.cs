/*
 * Calls remote function modules over a custom plain-text protocol sent by HTTP POST. InvokeAsync
 * turns the request type's constructor parameters and the given arguments into marker lines: the
 * function name, one block per parameter, then an end marker. ReadAsync posts that text to the
 * HttpClient's base address and reads the reply under an idle timeout. InitObjects parses the
 * reply back into the constructor arguments of the response type. Both directions rely on the same
 * rules: every value ends with '°', every line ends with '\r', and structure fields appear in
 * PropertyInfoList name order with bool properties left out.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Vallalor.Babel;

namespace PellaLix.Session.http
{
    public class SapHttpClientProtocol
    {
        /// <summary>
        /// Wire markers: "^!!^" starts the function name line, "!^^!" ends the request, "^^^^"
        /// starts a parameter block, "°" ends every value and "\r" ends every line.
        /// </summary>
        private const string C_FB_NAME_PREFIX = "^!!^";
        private const string C_EOF_SUFFIX = "!^^!";
        private const string C_COMP_PREFIX = "^^^^";
        private const string C_DELIM = "°";
        private const string C_NEW_LINE = "\r";
        private const string C_RETURN_PARAM = "RETURN";
        /// <summary>
        /// Bool parameters whose name ends with this suffix are not sent.
        /// </summary>
        private const string C_SPECIFIED = "Specified";

        private readonly HttpClient httpClient;
        private readonly ILoggingService logger;
        /// <summary>
        /// Used only to parse decimal and int structure fields, so "1.234,5" reads as 1234.5.
        /// </summary>
        private readonly CultureInfo parserCultureInfo = CultureInfo.CreateSpecificCulture("de-DE");

        public SapHttpClientProtocol(HttpClient httpClient, ILoggingService logger)
        {
            this.httpClient = httpClient;
            this.logger = logger;
        }

        public HttpClient HttpClient => httpClient;

        /// <summary>
        /// Both overloads share InvokeAsyncCore. This one lets the caller cancel; the other relies
        /// only on the idle timeout and the HttpClient's own limits.
        /// </summary>
        public virtual Task<object[]> InvokeAsync(string methodName, Type requestType, Type responseType, object[] parameters, CancellationToken cancellationToken) {
            return InvokeAsyncCore(methodName, requestType, responseType, parameters, cancellationToken);
        }

        public virtual System.Threading.Tasks.Task<object[]> InvokeAsync(string methodName, System.Type requestType, System.Type responseType, object[] parameters) {
            return InvokeAsyncCore(methodName, requestType, responseType, parameters, CancellationToken.None);
        }

        private async Task<object[]> InvokeAsyncCore(
            string methodName,
            Type requestType,
            Type responseType,
            object[] parameters,
            CancellationToken ct)
        {
            // Example: method "F" with one parameter "IV" set to "42" gives
            // "^!!^F\r^^^^IV\r42°\r!^^!\r".
            string text = C_FB_NAME_PREFIX + methodName + C_NEW_LINE;
            // Null arguments are treated as none, so the request type then needs a parameterless
            // constructor.
            if (parameters == null) parameters = Array.Empty<object>();

            try
            {
                // The first constructor returned by reflection with as many parameters as there
                // are arguments is used. Its parameter names become the block names, and its
                // parameter order is the argument order.
                ConstructorInfo matchingConstructor = requestType.GetConstructors()
                    .FirstOrDefault(c => c.GetParameters().Length == parameters.Length)
                    ?? throw new Exception($"No matching constructor found in {requestType.Name} with {parameters.Length} parameters.");
                ParameterInfo[] pis = matchingConstructor.GetParameters();

                for (int i = 0; i < parameters.Length; i++)
                {
                    var param = parameters[i];
                    // Null arguments skip the type check and are sent as empty strings, which
                    // AddFields leaves out entirely.
                    if (param != null && !pis[i].ParameterType.IsAssignableFrom(param.GetType()))
                    {
                        throw new Exception($"Parameter type mismatch at position {i}. Expected {pis[i].ParameterType.Name}, but got {param.GetType().Name}.");
                    }
                    string parameter_name = pis[i].Name ?? $"Param{i}";
                    AddFields(param ?? string.Empty, parameter_name, ref text);
                }

                text += C_EOF_SUFFIX + C_NEW_LINE;

                // The raw reply goes to InitObjects; its exceptions are logged there and then
                // propagate.
                var result = await ReadAsync(text, ct, defaultIdleTimeout).ConfigureAwait(false);
                return InitObjects(result, responseType) ?? Array.Empty<object>();
            }
            catch (OperationCanceledException oce) when (ct.IsCancellationRequested)
            {
                // This catch is reached only when the caller's token was cancelled. An idle
                // timeout from ReadAsync fails the filter and falls to the general catch below,
                // where it is logged and rethrown unchanged.
                logger.Debug(this, $"InvokeAsync '{methodName}' canceled (timeout/CTS).", oce);
                throw new OperationCanceledException($"InvokeAsync '{methodName}' No response from server");
            }
            catch (Exception ex)
            {
                logger.Debug(this, "Error invoking method '" + methodName + "': " + ex.Message);
                throw;
            }
        }

        private async Task<string> ReadAsync(string text, CancellationToken ct, TimeSpan idleTimeout)
        {
            HttpResponseMessage? response = null;
            string? responseContent = null;

            try
            {
                // The request goes to BaseAddress itself, with a UTF-8 text/plain body.
                using var request = new HttpRequestMessage(HttpMethod.Post, httpClient.BaseAddress);
                request.Content = new StringContent(text, Encoding.UTF8, "text/plain");

                // ResponseHeadersRead returns as soon as the headers arrive, so the body is read
                // below under the idle timeout instead of being buffered first.
                response = await httpClient
                    .SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct)
                    .ConfigureAwait(false);

                // A non-success status throws here and is logged with null content.
                response.EnsureSuccessStatusCode();

                await using var stream = await response.Content.ReadAsStreamAsync(ct).ConfigureAwait(false);

                // The idle timer starts only once the headers are in. The linked token fires on
                // either the caller's cancellation or the idle timer.
                using var idleCts = new CancellationTokenSource(idleTimeout);

                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(ct, idleCts.Token);
                var linkedToken = linkedCts.Token;

                var encoding = Encoding.UTF8;
                var charSet = response.Content.Headers.ContentType?.CharSet;

                // An unknown charset leaves UTF-8 in place; a byte order mark in the stream can
                // still override the chosen encoding.
                if (!string.IsNullOrWhiteSpace(charSet))
                {
                    try { encoding = Encoding.GetEncoding(charSet); } catch { /* fallback UTF8 */ }
                }

                using var reader = new StreamReader(stream, encoding, detectEncodingFromByteOrderMarks: true, bufferSize: 8192, leaveOpen: true);

                var sb = new StringBuilder();
                var charBuf = new char[8192];

                while (true)
                {
                    int read = await reader.ReadAsync(charBuf.AsMemory(0, charBuf.Length), linkedToken).ConfigureAwait(false);
                    if (read == 0)
                        break;

                    // Each chunk restarts the timer, so the limit bounds the gap between chunks,
                    // not the total reading time; with 120 s, a slow but steady reply can take
                    // longer.
                    idleCts.CancelAfter(idleTimeout);

                    sb.Append(charBuf, 0, read);
                }

                responseContent = sb.ToString();
                return responseContent;
            }
            catch (OperationCanceledException) when (!ct.IsCancellationRequested)
            {
                // Any cancellation not caused by the caller's token is reported as an idle
                // timeout. Catch clauses do not chain, so this new exception skips the logging
                // catch below.
                throw new OperationCanceledException(
                    $"No data received for {idleTimeout.TotalSeconds:0}s (idle timeout). No response from server.");
            }
            catch (Exception ex)
            {
                // Logs the status and content when known. Content is set only after a full read,
                // so failures while reading log "<null>".
                logger.Error(this,
                    $"Error in ReadAsync method. StatusCode: {response?.StatusCode}, Response content: {responseContent ?? "<null>"}",
                    ex);
                throw;
            }
        }

        /// <summary>
        /// Appends one parameter block to text according to the value's type. Non-empty strings and
        /// value types become a single delimited value line, arrays become one row per element, and
        /// other objects become one row of their properties. Empty strings are left out, header
        /// included.
        /// </summary>
        private void AddFields(object obj, string parameter_name, ref string text) {
            if (obj is string) {
                if (!obj.Equals(string.Empty)) {
                    text += C_COMP_PREFIX + parameter_name + C_NEW_LINE;
                    text += (obj as string);
                    text += C_DELIM;
                    text += C_NEW_LINE;
                }
            }
            else if (obj is Array) {
                // An empty array still writes its header, with no rows after it.
                text += C_COMP_PREFIX + parameter_name + C_NEW_LINE;
                foreach (object o in obj as Array)
                    text += AddStructure(o);
            }
            else if (obj.GetType().IsValueType) {
                // Example: a bool named "DateSpecified" is skipped, while a bool named "Flag" is
                // sent as "True". Other value types use ToString with the current culture.
                if (!(obj is bool && parameter_name.EndsWith(C_SPECIFIED))) {
                    text += C_COMP_PREFIX + parameter_name + C_NEW_LINE;
                    text += obj.ToString();
                    text += C_DELIM;
                    text += C_NEW_LINE;
                    logger.Debug(this, "recieved value type: " + parameter_name + "/" +
                        obj.GetType().ToString() + "/" + obj.ToString());
                }
            }
            else {
                text += C_COMP_PREFIX + parameter_name + C_NEW_LINE;
                text += AddStructure(obj);
            }
        }

        /// <summary>
        /// Serializes one object as a row: every non-bool public property in PropertyInfoList
        /// order, each value followed by '°', null written as empty, then '\r'. Example: properties
        /// A="x" and B=null give "x°°\r".
        /// </summary>
        private string AddStructure(object o) {
            string s = string.Empty;
            PropertyInfo[] infos = o.GetType().GetProperties();
            PropertyInfoList pil = new PropertyInfoList(infos.Length);
            foreach (PropertyInfo info in infos)
                if (info.PropertyType != typeof(bool))
                    pil.Add(info);
            foreach (PropertyInfo info in pil.Infos.Values) {
                object value = info.GetGetMethod().Invoke(o, new object[0]);
                if (value == null) value = string.Empty;
                s += value.ToString();
                s += C_DELIM;
            }
            s += C_NEW_LINE;
            return s;
        }

        /// <summary>
        /// Throws on a blank reply. Otherwise it seeds a default value for each response
        /// constructor parameter, fills those values from the reply lines, and returns them in
        /// constructor order. Parse errors are logged with the first 500 characters of the reply
        /// and rethrown.
        /// </summary>
        private object[] InitObjects(string text, Type responseType) {
            if (string.IsNullOrWhiteSpace(text))
                throw new InvalidOperationException("Empty response for " + responseType.Name);

            try {
                var pis = this.GetConstructorParameters(responseType);
                // A response type with no constructor taking arguments yields an empty result,
                // whatever the reply holds.
                if (pis.Length == 0) {
                    logger.Debug(this, "InitObjects: '" + responseType.Name + "' has no output-ctor -> returning empty result.");
                    return Array.Empty<object>();
                }

                var objects = this.InitializeObjectsDictionary(pis);
                var lines = SplitLines(text);

                this.ProcessLines(lines, pis, objects);
                return this.PrepareResult(objects, pis);
            }
            catch (Exception ex) {
                string snippet = text.Length <= 500 ? text : text.Substring(0, 500);
                logger.Error(this, "Failed to parse response for '" + responseType.Name + "'. Snippet: " + snippet, ex);
                throw;
            }
        }

        private static string[] SplitLines(string text) {
            return text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
        }

        private ParameterInfo[] GetConstructorParameters(Type responseType) {
            // The constructor with the most parameters defines the output fields.
            return responseType.GetConstructors()
                .Where(c => c.GetParameters().Length > 0)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault()?.GetParameters() ?? Array.Empty<ParameterInfo>();
        }

        /// <summary>
        /// Seeds each parameter with a default, so parameters missing from the reply still get a
        /// value. Other value types are seeded with their default value.
        /// </summary>
        private Hashtable InitializeObjectsDictionary(ParameterInfo[] pis) {
            var objects = new Hashtable();
            foreach (var pi in pis) {
                var paramType = pi.ParameterType;
                // Arrays start empty and grow by one element per reply line; arrays of reference
                // elements are cast to object[] through array covariance.
                if (paramType.IsArray) {
                    if (paramType.GetElementType().IsValueType) {
                        objects.Add(pi.Name, Array.CreateInstance(paramType.GetElementType(), 0));
                    }
                    else {
                        var arr = (object[])Array.CreateInstance(paramType.GetElementType(), 0);
                        objects.Add(pi.Name, arr);
                    }
                }
                else if (paramType == typeof(String)) {
                    objects.Add(pi.Name, string.Empty);
                }
                else if (paramType == typeof(int)) {
                    objects.Add(pi.Name, 0);
                }
                else if (paramType == typeof(decimal)) {
                    objects.Add(pi.Name, decimal.Zero);
                }
                else if (paramType.IsClass) {
                    // Class parameters need a public parameterless constructor; without one,
                    // Activator throws and the whole parse fails.
                    var obj = Activator.CreateInstance(paramType);
                    objects.Add(pi.Name, obj);
                }
                else if (paramType.IsValueType) {
                    objects.Add(pi.Name, Activator.CreateInstance(paramType));
                }
            }
            return objects;
        }

        /// <summary>
        /// Walks the trimmed lines while tracking the current parameter. A "^^^^name" line selects
        /// the constructor parameter with exactly that name, case-sensitive, and each following
        /// line feeds it. An unknown name leaves no current parameter, so its lines are ignored
        /// until the next header.
        /// </summary>
        private void ProcessLines(string[] lines, ParameterInfo[] pis, Hashtable objects) {
            ParameterInfo? actualParameter = null;
            foreach (var line in lines) {
                var l = line.Trim();
                // The function name line carries no data.
                if (l.StartsWith(C_FB_NAME_PREFIX))
                    continue;

                if (l.StartsWith(C_COMP_PREFIX)) {
                    actualParameter = null;
                    string className = l.Replace(C_COMP_PREFIX, string.Empty);
                    actualParameter = pis.FirstOrDefault(pi => pi.Name.Equals(className));
                }
                else {
                    ProcessParameterLine(l, actualParameter, pis, objects);
                }
            }
        }

        /// <summary>
        /// Lines with no current parameter, and empty lines, are ignored. Any exception is logged
        /// and swallowed, so one bad line leaves that parameter at its earlier value and parsing
        /// goes on.
        /// </summary>
        private void ProcessParameterLine(string line,
                                            ParameterInfo? actualParameter,
                                            ParameterInfo[] pis,
                                            Hashtable objects) {
            try {
                // Basic sanity checks
                if (actualParameter == null || string.IsNullOrEmpty(line))
                    return;

                var paramType = actualParameter.ParameterType;
                var paramName = actualParameter.Name;
                if (paramType == null || paramName == null || objects == null)
                    return;

                // Skip "end-of-row" lines
                if (line.Equals(C_NEW_LINE) || line.Equals(string.Empty))
                    return;

                // If the parameter was declared as an array...
                if (objects[paramName]!.GetType().IsArray) {
                    // The branch follows the seeded value's runtime type, not the declared type.
                    HandleArrayParameter(line, paramName, paramType, objects, pis);
                }
                else {
                    // Primitive or single class
                    HandlePrimitiveOrClassParameter(line, paramName, objects, paramType);
                }
            }
            catch (Exception ex) {
                // Logging but no silent mode
                logger.Error(this, "SapHttpClientProtocol - InitObjects: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Adds one element per line by copying into an array one element longer, so n rows cost n
        /// copies. String elements are the line with delimiters removed. Other elements are created
        /// and added first, then filled, so a line with the wrong field count still leaves a
        /// default element in the array.
        /// </summary>
        private void HandleArrayParameter(string line,
                                            string paramName,
                                            Type paramType,
                                            Hashtable objects,
                                            ParameterInfo[] pis) {
            var existingArray = (Array)objects[paramName];
            var elementType = existingArray.GetType().GetElementType() ?? throw new InvalidOperationException("Array element type is null.");
            var newElement = elementType == typeof(string) ? line.Replace(C_DELIM, string.Empty) : Activator.CreateInstance(elementType) ?? throw new InvalidOperationException($"Could not create instance of {elementType}.");
            var newArray = Array.CreateInstance(elementType, existingArray.Length + 1);
            Array.Copy(existingArray, newArray, existingArray.Length);
            newArray.SetValue(newElement, newArray.Length - 1);
            objects[paramName] = newArray;

            // Now fill the new element via reflection
            if (elementType != typeof(string))
                PopulateObjectProperties(line, newElement, pis);
        }

        /// <summary>
        /// Sets a scalar parameter from one line. A later line for the same parameter overwrites
        /// the earlier value, and for class parameters it overwrites the seeded instance's
        /// properties.
        /// </summary>
        private void HandlePrimitiveOrClassParameter(string line,
                                                        string paramName,
                                                        Hashtable objects,
                                                        Type paramType) {
            // e.g. String, sbyte, decimal, int, etc.
            if (paramType == typeof(String)) {
                objects[paramName] = line.Replace(C_DELIM, string.Empty);
            }
            else if (paramType == typeof(sbyte)) {
                objects[paramName] = sbyte.Parse(line.Replace(C_DELIM, string.Empty));
            }
            else if (paramType == typeof(decimal)) {
                // Example: "1.234,56°" becomes "1234,56" and then "1234.56", which parses as
                // 1234.56; dots are treated as thousands separators.
                var invariant = line.Replace(C_DELIM, string.Empty)
                                    .Replace(".", string.Empty)
                                    .Replace(",", ".");
                objects[paramName] = decimal.Parse(invariant, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (paramType == typeof(int)) {
                // Example: "1.234°" gives 1234. Unlike structure fields, a non-numeric value
                // throws here, and ProcessParameterLine catches it.
                var invariant = line.Replace(C_DELIM, string.Empty)
                                    .Replace(".", string.Empty);
                objects[paramName] = int.Parse(invariant, System.Globalization.CultureInfo.InvariantCulture);
            }
            else {
                // Class
                PopulateObjectProperties(line, objects[paramName], null);
            }
        }

        /// <summary>
        /// Fills obj's properties from one '°'-delimited row, in the same order AddStructure writes
        /// them; pis only sets the list's starting capacity.
        /// </summary>
        private void PopulateObjectProperties(string line, object? obj, ParameterInfo[]? pis) {
            // Gather property infos
            var infos = obj!.GetType().GetProperties();
            var pil = new PropertyInfoList(pis?.Length ?? 0);
            foreach (var info in infos) {
                if (info.PropertyType != typeof(bool))
                    pil.Add(info);
            }

            // Split the line by delimiter
            var parts = line.Split(C_DELIM.ToCharArray());
            // Each value has a trailing delimiter, so "a°b°" splits into three parts for two
            // properties. Any other count is logged and leaves obj untouched.
            if (parts.Length - 1 != pil.Infos.Count) {
                // mismatch
                logger.Debug(this,
                    $"PopulateObjectProperties mismatch for {obj.GetType().Name}: " +
                    $"expected {pil.Infos.Count} values but got {parts.Length - 1}. Line='{line}'"
                );
                return;
            }

            for (int a = 0; a < pil?.Infos?.Count; a++) {
                var psi = pil?.Infos?.Values[a];
                var psiMethod = psi?.GetSetMethod();
                // Properties without a setter are skipped but still use up their slot in the row.
                if (psi == null || psiMethod == null)
                    continue;

                var stringValue = parts[a]; // raw text
                                            // We'll attempt a direct approach if the property is decimal or int
                try {
                    object convertedValue = stringValue;
                    if (psi.PropertyType == typeof(decimal)) {
                        // Decimal and int fields parse with the de-DE culture and any number
                        // style, and unparsable text becomes zero instead of failing; sbyte fields
                        // parse with the current culture.
                        if (decimal.TryParse(parts[a], NumberStyles.Any, parserCultureInfo, out var dec)) {
                            convertedValue = dec;
                        }
                        else {
                            convertedValue = decimal.Zero;
                        }
                    }
                    else if (psi.PropertyType == typeof(int)) {
                        if (int.TryParse(parts[a], NumberStyles.Any, parserCultureInfo, out var num)) {
                            convertedValue = num;
                        }
                        else {
                            convertedValue = 0;
                        }
                    }
                    else if (psi.PropertyType == typeof(sbyte)) {
                        if (sbyte.TryParse(parts[a], out var sb)) {
                            convertedValue = sb;
                        }else {
                            convertedValue = (sbyte)0;
                        }
                    }

                    // Properties of other types receive the raw string; if the setter rejects it,
                    // the error is logged and the remaining properties are still set.
                    psiMethod.Invoke(obj, new object[] { convertedValue });
                }
                catch(Exception e) {
                    logger.Error(this, "SapHttpClientProtocol - InitObjects: " + e.Message, e);
                }
            }
        }

        /// <summary>
        /// Returns the values in constructor parameter order, looked up by name, so the result
        /// lines up with that constructor's parameters.
        /// </summary>
        private object[] PrepareResult(Hashtable objects, ParameterInfo[] pis){
            var result = new object[objects.Count];
            int i = 0;
            foreach (var pi in pis)
                foreach (DictionaryEntry de in objects)
                    if (de.Key.Equals(pi.Name)) {
                        result[i++] = de.Value;
                        break;
                    }
            return result;
        }

        /// <summary>
        /// The longest silence allowed between received chunks before ReadAsync gives up.
        /// </summary>
        private static readonly TimeSpan defaultIdleTimeout = TimeSpan.FromSeconds(120);
    }
}
