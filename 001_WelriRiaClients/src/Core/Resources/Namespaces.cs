// Namespaces the app's files import that hold no type of their own.
namespace WelriRia.Clients.Core.Views.Base { }
namespace WelriRia.Clients.Core.Views.Controls { }
namespace WelriRia.Clients.Core.Views.FloatingLabelEntry { }
