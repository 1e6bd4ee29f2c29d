// Stand-in for the input mapping's axes.
public enum MappedAxis { Horizontal, Vertical, DropHorizontal, DropVertical }
