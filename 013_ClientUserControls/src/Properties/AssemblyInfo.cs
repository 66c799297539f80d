using System.Runtime.CompilerServices;

// The GIP table (006) uses the table model's and the table cells' internal members.
[assembly: InternalsVisibleTo("ClientGipTable")]
[assembly: InternalsVisibleTo("Client.Tests")]
