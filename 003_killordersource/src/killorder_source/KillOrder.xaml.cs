using System.Windows.Controls;

namespace listmaker.aoc.usercontrols
{
    public partial class KillOrder : UserControl
    {
    }
}
