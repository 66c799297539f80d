using System.Runtime.CompilerServices;

// DBSettings is internal: the logic factory (CoreLogicC) creates it and hands it out as IDBSettings.
[assembly: InternalsVisibleTo("CoreLogicC")]
[assembly: InternalsVisibleTo("Client.Tests")]
