/*
 * A nullable bool lets a result be true, false, or absent.
 */
using System;
namespace GartaDor.AppMessages.Service.APIObjects
{
    public class BoolValidation
    {
        public Nullable<bool> Validation { get; set; }
    }
}
