// A chapter's type is its island type: RefChapter.ChapterType is an IslandType, compared with
// ChapterType values.
global using ChapterType = IslandType;
