CREATE TABLE SearchArticles AS
    SELECT a.NodeId, a.Number, a.Name, a.Picture, a.Ldc, c.InternalName, c.Label
    FROM Catalogue.Articles a, Catalogue.Catalogue c;
CREATE TABLE SearchRegions AS SELECT Name, NodeId FROM Catalogue.Regions;
