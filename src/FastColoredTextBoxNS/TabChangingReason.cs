using System;

namespace FastColoredTextBoxNS
{
    /// <summary>
    /// Type of Tab Change
    /// </summary>
    public enum TabChangingReason { Programm, User};
}
