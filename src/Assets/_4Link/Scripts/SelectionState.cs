public enum SelectionState { Normal, Selected, Selectable, Unselectable, Blocked }
