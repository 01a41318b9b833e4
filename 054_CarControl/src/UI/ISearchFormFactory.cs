/*
 * Named factory that creates a search form and reports its Type.
 */
using System;
using System.Windows.Forms;

namespace CarControl.UI
{
    public interface ISearchFormFactory
    {
        String Name { get; }
        Type FormType { get; }

        Form CreateSearchForm();
    }
}
