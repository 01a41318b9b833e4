/*
 * Named factory that creates an edit form for a registration log record and reports the form's
 * Type.
 */
using System;
using System.Windows.Forms;
using CarControl.DataStorage;

namespace CarControl.UI
{
    public interface IEditRecordFormFactory
    {
        Form CreateEditRecordForm(IVehicleRegistrationLogRecord record);

        String Name { get; }
        Type FormType { get; }
    }
}
