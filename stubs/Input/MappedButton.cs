// Stand-in for the input mapping's buttons.
public enum MappedButton { X, Confirm, Action }
