// Code outside the Dalledor namespaces (Recar2, CarControl, Native...) names the checks as
// Verify.Argument and Verify.State with only "using Dalledor;" in scope. A using directive does not
// bring in nested namespaces, so this alias gives every file of the compilation the name Verify
// for the namespace Dalledor.Verify. Inside namespace Dalledor the name already resolves to the
// same namespace, and files that write "using Dalledor.Verify;" or "using static" are unaffected.
global using Verify = Dalledor.Verify;
