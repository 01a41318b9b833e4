global using System;
global using System.Collections.Generic;
global using Recar2.Models;
