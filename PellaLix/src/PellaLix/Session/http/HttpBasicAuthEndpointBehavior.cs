/*
 * WCF endpoint behavior that adds an HttpBasicAuthMessageInspector, built from the stored username
 * and password, to each client runtime it is applied to. The binding, dispatch and validation
 * hooks do nothing.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace PellaLix.Session.http;

public class HttpBasicAuthEndpointBehavior : IEndpointBehavior
{
    private readonly string username;
    private readonly string password;

    public HttpBasicAuthEndpointBehavior(string username, string password)
    {
        this.username = username;
        this.password = password;
    }

    /// <summary>
    /// Adds a new inspector on every call, so applying the behavior twice registers two.
    /// </summary>
    public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
    {
        clientRuntime.ClientMessageInspectors.Add(new HttpBasicAuthMessageInspector(this.username, this.password));
    }

    public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
    {
    }

    public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
    {
    }

    public void Validate(ServiceEndpoint endpoint)
    {
    }
}
