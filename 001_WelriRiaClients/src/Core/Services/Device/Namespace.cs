// HomeViewModel imports this namespace of device services without using a member from it.
namespace WelriRia.Clients.Core.Services.Device { }
