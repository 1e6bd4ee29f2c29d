// Stand-in for the input mapping's axis directions, for reading an axis as a button.
public enum AxisDirection { Positive, Negative }
