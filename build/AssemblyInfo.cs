// The one assembly of all parts lets its tests reach internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Recar2.Tests")]
