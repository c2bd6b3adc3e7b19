/*
 * PropertyAttribute carrying list display options: an optional header, whether items can be
 * dragged, and whether add and remove buttons show. All three switches default to true.
 */
using UnityEngine;

public class ReorderableAttribute : PropertyAttribute {

    public string header;
    public bool draggable;
    public bool displayAddButton;
    public bool displayRemoveButton;
    public ReorderableAttribute(string header = null, bool draggable = true, bool addButton = true, bool removeButton = true) {
        this.header = header;
        this.draggable = draggable;
        this.displayAddButton = addButton;
        this.displayRemoveButton = removeButton;
    }
}
